using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml.Serialization;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Json;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread.CellType
{
	/// <summary>
	/// This cell type is used solely to mark cells where the user is not allowed into the cells.
	/// </summary>
    [System.Serializable]
    [FpDescription("EmptyCellType")]
    public class EmptyCellType : EditBaseCellType, System.Runtime.Serialization.ISerializable
    {
        private const int m_internalVersion = 0;

		/// <summary>
		/// Class constructor
		/// </summary>
		public EmptyCellType() : base()
		{
		}

        /// <summary>
        /// Class constructor used for serialization 
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected EmptyCellType(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
            // Reads the save version that GetObjectData always writes; a stream stored without it
            // makes GetInt32 throw, so the key name must match on both sides.
            int version = info.GetInt32("EmptyCellType_saveVersion");
            // Only version 0 exists, so every version falls to the default branch and nothing
            // beyond the base state is read.
            switch(version)
            {
                default:
                    break;
            }
        }

        /// <summary>
        /// Stores class information (serialization)
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter=true), System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, SerializationFormatter=true)]
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // The base state goes in first, and this type's version is added after it under a key
            // prefixed with the class name so it cannot clash with base keys.
            base.GetObjectData(info, context);
            info.AddValue("EmptyCellType_saveVersion", EmptyCellType.m_internalVersion);
        }

        /// <summary>
        /// Returns an instance of the cell's Editor
        /// </summary>
        /// <param name="appearance">this cell's Appearance</param>
        /// <param name="zoomFactor">this cell's zoomFactor</param>
        /// <returns>null, as the edit control for this celltype is null</returns>
        public override System.Windows.Forms.Control GetEditorControl(FarPoint.Win.Spread.Model.Appearance appearance, float zoomFactor)
        {
            // Returning no control leaves the cell with no editor, which is how the user is kept
            // out of it.
            return null;
        }

        /// <summary>
        /// Cancels editing; this cell type has no editor, so nothing is done.
        /// </summary>
        public override void CancelEditing()
        {
        }

        #region properties

        /// <summary>
        /// Indicates whether user can interact with the current editor without exiting it.
        /// Value "HorizontalOnly" indicates that arrow keys are accepted within the
        /// current text. Value "VerticalOnly" indicates that up and down arrow keys are
        /// accepted within the current text:	other events may still cause the user
        /// to be exited. For values "None" or "All" arrow keys will continue without being
        /// sent first to the active-cell editor.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public FarPoint.Win.SuperEdit.AcceptsArrowKeys AcceptsArrowKeys
        {
            // Not declared with new, so this hides the base member with a compiler warning; the
            // attribute only hides it from the designer's property grid.
            get { return base.AcceptsArrowKeys; }
            set { base.AcceptsArrowKeys = value; }
        }

        /// <summary>
        /// Gets or sets the orientation of text for this cell.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public new TextOrientation TextOrientation
		{
			// These overrides only pass through to the base value; they exist to hide text-layout
			// options from the designer, since the cell never shows an editor.
			get { return base.TextOrientation; }
			set { base.TextOrientation = value; }
		}

        /// <summary>
        /// Gets or sets the angle of the text in the cell.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public new double TextRotationAngle
		{
			get { return base.TextRotationAngle; }
			set { base.TextRotationAngle = value; }
		}

        /// <summary>
        /// Gets or sets a value indicating whether text will be trimmed, and whether trimming will occur character by character or word by word.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public new System.Drawing.StringTrimming StringTrim
        {
            get { return base.StringTrim; }
            set { base.StringTrim = value; }
        }

        #endregion
    }
}
