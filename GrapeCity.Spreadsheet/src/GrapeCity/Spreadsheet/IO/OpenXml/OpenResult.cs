namespace GrapeCity.Spreadsheet.IO.OpenXml
{
    /// <summary>The outcome of opening a file: why it failed (<see cref="Reason.None"/> when it opened).</summary>
    public struct OpenResult
    {
        public static readonly OpenResult Failed = new OpenResult(Reason.Unknown);

        public static readonly OpenResult Succeeded = new OpenResult(Reason.None);

        public OpenResult(Reason reason)
        {
            Reason = reason;
        }

        public Reason Reason { get; }

        public bool Success => Reason == Reason.None;
    }
}
