namespace BRASATEC.Desktop.WinForms.Mbc.App
{
    /// <summary>
    /// The kind of estimation a queue entry runs.
    /// </summary>
    public enum EstimationType
    {
        Logit,
        HB
    }
}
