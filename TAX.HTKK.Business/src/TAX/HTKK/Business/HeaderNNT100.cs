namespace TAX.HTKK.Business
{
    /// <summary>
    /// Handlers of the taxpayer header form: the place and tax-office drop-downs of sheet 0.
    /// </summary>
    public partial class HeaderNNT100
    {
    }
}
