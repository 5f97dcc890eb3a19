namespace GrapeCity.Spreadsheet
{
    /// <summary>A set of workbooks as programs use it.</summary>
    public interface IWorkbookSet
    {
        IWorkbooks Workbooks { get; }

        Localization.LanguagePackage LanguagePackage { get; set; }

        /// <summary>Suspends recalculation and UI notification until <see cref="TerminateBatching"/>.</summary>
        void InitializeBatching();

        void TerminateBatching();
    }
}
