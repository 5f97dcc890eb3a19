/*
 * UIManager is the link between the spreadsheet model and a host interface. The model calls the
 * internal Notify methods, and each one forwards to a protected virtual hook that a host can
 * override. The default data, active-cell and sheet-activation hooks raise StateChanged, and shape
 * notices run OnShapeChanged and then raise ShapeChanged. A counter of nested suspensions stops
 * the data, invalidate, active-cell and shape paths and both Raise methods, while the other Notify
 * methods reach their hooks anyway. Calls to SuspendProcessUIManager and ResumeProcessUIManager
 * are meant to be paired.
 */
using System;
using System.IO;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.UI
{
    /// <summary>
    /// What a host registers with a workbook set to follow the model: the model tells it of changed data, cells to
    /// repaint, sheet activation, shapes and circular references through these methods, and it raises the
    /// <see cref="StateChanged"/> and <see cref="ShapeChanged"/> events the host's controls listen to.
    /// </summary>
    public class UIManager
    {
        /// <summary>
        /// Counts SuspendProcessUIManager calls not yet matched by a resume, and zero means
        /// notifications flow. For example, two suspends followed by one resume leave 1, so the
        /// manager is still suspended.
        /// </summary>
        private int suspended;

        public UIManager()
        {
        }

        public UIManager(WorkbookSet workbookSet)
        {
            WorkbookSet = workbookSet;
        }

        public WorkbookSet WorkbookSet { get; internal set; }

        public event EventHandler<StateEventArgs> StateChanged;

        public event EventHandler<ShapeEventArgs> ShapeChanged;

        /// <summary>True while notifications are held back.</summary>
        public bool IsSuspended => suspended > 0;

        /// <summary>Raises <see cref="StateChanged"/>.</summary>
        public void RaiseStateChanged(StateEventArgs e)
        {
            // A null argument is dropped. While suspended the event is neither raised nor stored
            // anywhere, so the notice is lost rather than delayed.
            if (e != null && suspended == 0) StateChanged?.Invoke(this, e);
        }

        /// <summary>Raises <see cref="ShapeChanged"/>.</summary>
        public void RaiseShapeChanged(ShapeEventArgs e)
        {
            // CanFireShapeChanged lets a subclass veto the event. It is only asked after the null
            // and suspension tests pass, so it is never called while suspended.
            if (e != null && suspended == 0 && CanFireShapeChanged(e)) ShapeChanged?.Invoke(this, e);
        }

        internal void OnStateChanged(StateEventArgs e) => RaiseStateChanged(e);

        /// <summary>
        /// Suspensions nest: each call adds one level that needs its own resume.
        /// </summary>
        internal virtual void SuspendProcessUIManager() => suspended++;

        internal virtual void ResumeProcessUIManager()
        {
            // The guard keeps an extra resume from pushing the count below zero. A negative count
            // would fail both the "> 0" and "== 0" tests, so gated notifications would stay
            // blocked while IsSuspended reported false.
            if (suspended > 0) suspended--;
        }

        #region what the model calls

        internal void NotifyDataChanged(IWorksheet sheet, int row, int column, int row2, int column2, ActionCategory category)
        {
            if (suspended > 0) return;
            // A one-cell range goes to the short overload, which takes no category. For example,
            // (3,4,3,4) calls OnDataChanged(sheet,3,4), while (3,4,5,4) uses the range overload
            // with the category.
            if (row == row2 && column == column2) OnDataChanged(sheet, row, column);
            else OnDataChanged(sheet, row, column, row2, column2, category);
        }

        internal void NotifyInvalidate(IWorksheet sheet, int row, int column, int row2, int column2, ActionCategory category)
        {
            if (suspended == 0) Invalidate(sheet, row, column, row2, column2, category);
        }

        internal void NotifyInvalidate(IWorkbook workbook, ActionCategory category)
        {
            if (suspended == 0) Invalidate(workbook, category);
        }

        internal void NotifyInvalidate(Worksheet sheet, DrawingObject drawingObject)
        {
            if (suspended == 0) Invalidate(sheet, drawingObject);
        }

        internal void NotifyActiveCellChanged(IWorksheet sheet, int row, int column)
        {
            if (suspended == 0) OnActiveCellChanged(sheet, row, column);
        }

        /// <summary>
        /// Sheet activation ignores suspension and returns the hook's answer, which is true by
        /// default.
        /// </summary>
        internal bool NotifyBeforeActivateSheet(ISheet sheet) => BeforeActivateSheet(sheet);

        internal void NotifyAfterActivateSheet(ISheet sheet) => AfterActivateSheet(sheet);

        internal void NotifyBeforeVisibleSheet(ISheet sheet, SheetVisibility visibility) => BeforeVisibleSheet(sheet, visibility);

        internal void NotifyStartAction(Worksheet sheet) => StartAction(sheet);

        internal void NotifyEndAction(Worksheet sheet) => EndAction(sheet);

        internal void NotifyDefinedNameChanged(IWorkbook workbook, IName name) => OnDefinedNameChanged(workbook, name);

        internal void NotifyShapeChanged(IWorksheet sheet, ShapeEventArgs e)
        {
            // Unlike the event-only path, this path stops before the hook when suspended, so
            // OnShapeChanged is skipped as well.
            if (suspended > 0) return;
            // The hook runs before the event, so state it updates is already in place when
            // listeners read it.
            OnShapeChanged(sheet, e);
            RaiseShapeChanged(e);
        }

        internal void NotifyRowVisibilityChanged(IWorksheet sheet, int row, int row2, bool fireEvent) => OnRowVisibilityChanged(sheet, row, row2, fireEvent);

        internal void NotifyColumnVisibilityChanged(IWorksheet sheet, int column, int column2) => OnColumnVisibilityChanged(sheet, column, column2);

        internal void NotifyRangeAutoFiltered(IWorksheet sheet, int row, int column, int row2, int column2) => OnRangeAutoFiltered(sheet, row, column, row2, column2);

        /// <summary>
        /// The error is passed by ref so the hook can change it in place. The result is false by
        /// default, meaning no host handled the error.
        /// </summary>
        internal bool NotifyError(ref ActionResult<object> error) => ReportError(ref error);

        internal void NotifyCircularChanged(bool detected) => OnCircularChanged(detected);

        internal bool NotifyCircleInvalid(IWorksheet sheet, CellReference[] cells) => CircleInvalid(sheet, cells);

        /// <summary>
        /// This call and the image and bounds helpers below pass straight to their hooks whatever
        /// the suspension state.
        /// </summary>
        internal Size ScaleDimension(Worksheet sheet) => GetScaleDimension(sheet);

        internal ImageBrush NewImageBrush(Stream stream) => CreateImageBrush(stream);

        internal bool ImageSize(IMedia media, out int width, out int height) => ResolveImageData(media, out width, out height);

        internal Rectangle VisibleDrawingBounds(IWorkbook workbook) => GetVisibleDrawingBounds(workbook);

        #endregion

        #region what a host overrides

        protected virtual void Awake()
        {
        }

        protected virtual void Execute(object sender, object data)
        {
        }

        protected virtual void OnDataChanged(IWorksheet worksheet, int row, int column)
        {
            // The default sends only the DataChanged flag, so listeners do not learn the cell
            // position.
            RaiseStateChanged(new CellStateEventArgs { DataChanged = true });
        }

        protected virtual void OnDataChanged(IWorksheet worksheet, int row, int column, int row2, int column2, ActionCategory invalidateCategory)
        {
            // The range variant raises the same single-flag event, so listeners cannot tell one
            // cell from a range.
            RaiseStateChanged(new CellStateEventArgs { DataChanged = true });
        }

        protected virtual void Invalidate(IWorkbook workbook, ActionCategory category)
        {
        }

        protected virtual void Invalidate(Worksheet worksheet, DrawingObject drawingObject)
        {
        }

        protected virtual void Invalidate(IWorksheet worksheet, int row, int column, int row2, int column2, ActionCategory category = ActionCategory.None)
        {
        }

        protected virtual void OnActiveCellChanged(IWorksheet worksheet, int row, int column)
        {
            RaiseStateChanged(new CellStateEventArgs { ActiveCellChanged = true });
        }

        protected virtual bool BeforeActivateSheet(ISheet sheet) => true;

        protected virtual void AfterActivateSheet(ISheet sheet)
        {
            // Activating a sheet asks listeners for a full update. Because this goes through
            // RaiseStateChanged, it is suppressed while suspended.
            RaiseStateChanged(WorksheetStateEventArgs.FullUpdateEventArgs);
        }

        protected virtual void BeforeVisibleSheet(ISheet sheet, SheetVisibility visibility)
        {
        }

        protected virtual void StartAction(Worksheet worksheet)
        {
        }

        protected virtual void EndAction(Worksheet worksheet)
        {
        }

        protected virtual void OnDefinedNameChanged(IWorkbook workbook, IName definedName)
        {
        }

        protected virtual void OnShapeChanged(IWorksheet worksheet, ShapeEventArgs e)
        {
        }

        /// <summary>
        /// Returning true lets every shape event through unless a subclass filters on the incoming
        /// arguments.
        /// </summary>
        protected virtual bool CanFireShapeChanged(EventArgs incomingEvent = null) => true;

        protected virtual void OnRowVisibilityChanged(IWorksheet worksheet, int row, int row2, bool fireEvent)
        {
        }

        protected virtual void OnColumnVisibilityChanged(IWorksheet worksheet, int column, int column2)
        {
        }

        /// <summary>
        /// Being internal virtual, only types inside this assembly can override this hook.
        /// </summary>
        internal virtual void OnRangeAutoFiltered(IWorksheet worksheet, int row, int column, int row2, int column2)
        {
        }

        /// <summary>Tells the user of a failed action; true when handled.</summary>
        protected virtual bool ReportError(ref ActionResult<object> errorData) => false;

        protected internal virtual void OnCircularChanged(bool detected)
        {
        }

        protected virtual void OnCircularCellChanged(ref WorksheetReference reference, bool included)
        {
        }

        protected virtual void OnCircularCellChanged(WorksheetReference[] includedRefs, WorksheetReference[] excludedRefs)
        {
        }

        protected internal virtual void GetListCircularCell()
        {
        }

        protected virtual void AddCircularInfoIntoEventArg(Worksheet sheet, int row, int col)
        {
        }

        protected virtual void AddContainerToEventFireList(Worksheet sheet)
        {
        }

        /// <summary>True when circular references among <paramref name="invalidCells"/> should stop the calculation.</summary>
        protected virtual bool CircleInvalid(IWorksheet worksheet, CellReference[] invalidCells) => false;

        /// <summary>The size of one unit of the sheet's drawing coordinates on the screen (1 by 1 by default).</summary>
        protected virtual Size GetScaleDimension(Worksheet worksheet) => new Size(1, 1);

        /// <summary>
        /// The default builds the brush straight from the given stream.
        /// </summary>
        protected virtual ImageBrush CreateImageBrush(Stream stream) => new ImageBrush(stream);

        /// <summary>The pixel size of an image.</summary>
        protected virtual bool ResolveImageData(IMedia media, out int width, out int height)
        {
            // Both outputs are zeroed first, so every false return leaves a size of 0 by 0.
            width = height = 0;
            // Media without a data stream fails at once, without trying to decode anything.
            if (media?.Data == null) return false;
            try
            {
                // The position is saved because decoding reads the stream forward. A non-seekable
                // stream uses 0 here, is never rewound and stays consumed.
                var pos = media.Data.CanSeek ? media.Data.Position : 0;
                // Both flags passed here are false: embedded color management and full image-data
                // validation. The image is disposed as soon as its size has been read.
                using (var img = System.Drawing.Image.FromStream(media.Data, false, false))
                {
                    width = img.Width;
                    height = img.Height;
                }
                // Rewinding puts the stream back where it was, so later readers of the same media
                // data start from that point.
                if (media.Data.CanSeek) media.Data.Position = pos;
                return true;
            }
            catch (ArgumentException)
            {
                // Image.FromStream throws ArgumentException for data it cannot read as an image,
                // and this is reported as false with a 0 by 0 size.
                return false;
            }
        }

        /// <summary>The part of the sheet's drawing the host shows (all of it by default).</summary>
        protected virtual Rectangle GetVisibleDrawingBounds(IWorkbook workbook) => Rectangle.Invalid;

        #endregion
    }
}
