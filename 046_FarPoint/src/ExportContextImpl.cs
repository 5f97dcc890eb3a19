using System;
using System.Collections.Generic;
using FarPoint.Excel;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.Win;

/// <summary>
/// The export context of a save from the grid: the grid's save flags, the control saved, and the
/// custom header data built per sheet while the workbook is written.
/// </summary>
internal sealed class ExportContextImpl : ExportContext
{
    /// <summary>The grid's save flags.</summary>
    internal ExcelSaveFlags SaveFlags;

    /// <summary>The control whose workbook is saved.</summary>
    internal RalraNo spread;

    /// <summary>Per sheet name: whether the sheet's headers are the built-in ones (only the corner is built for them).</summary>
    internal Dictionary<string, bool> _builtinHeaderModels = new Dictionary<string, bool>();

    /// <summary>Per sheet name: the custom header data saved with the sheet.</summary>
    internal Dictionary<string, HeaderData> headerDatas = new Dictionary<string, HeaderData>();

    /// <summary>Gives the password of the saved file, or null for none.</summary>
    internal Func<string> PasswordProvider { get; }

    /// <summary>Images are saved with a transparent background (the shapes of the older shape engine).</summary>
    internal bool MakeImageTransparent { get; }

    /// <summary>
    /// Makes the context of a grid save; the settings of <paramref name="context"/>, when given, are
    /// taken over (the converter, workbook, sheets, part, options and custom data).
    /// </summary>
    public ExportContextImpl(ExportContext context, ExcelSaveFlags saveFlags, Func<string> passwordProvider, bool makeImageTransparent)
        : base(context != null ? context.Converter : null, null)
    {
        if (context != null)
        {
            Workbook = context.Workbook;
            Options = context.Options;
            Clipboard = context.Clipboard;
            Worksheet = context.Worksheet;
            ExportedWorksheet = context.ExportedWorksheet;
            ContextPackagePart = context.ContextPackagePart;
            CustomData = context.CustomData;
        }
        SaveFlags = saveFlags;
        PasswordProvider = passwordProvider;
        MakeImageTransparent = makeImageTransparent;
    }

    /// <summary>
    /// Lets go of the header data of the sheets with built-in headers (built for their corner only)
    /// once the sheets are written.
    /// </summary>
    internal void ReleaseCornerData()
    {
        foreach (var item in _builtinHeaderModels)
        {
            HeaderData data;
            if (item.Value && headerDatas.TryGetValue(item.Key, out data))
            {
                data.Dispose();
                headerDatas.Remove(item.Key);
            }
        }
    }

    /// <summary>Lets go of all header data built for the save.</summary>
    internal void ReleaseData()
    {
        foreach (var data in headerDatas.Values)
            data.Dispose();
        headerDatas.Clear();
        _builtinHeaderModels.Clear();
    }
}
