/*
 * Supplies a cell type with no editor. GetEditorControl returns null and CancelEditing does
 * nothing. Four inherited text properties are redeclared only to hide them from the property
 * browser, and reads and writes still go to the base. Serialization writes a version number after
 * the base data, and the deserializing constructor reads it back once base state is restored.
 */
namespace FarPoint.Win.Spread.CellType
{
	[System.Serializable]
	[FpDescriptionAttribute("EmptyCellType")]
	public class EmptyCellType : FarPoint.Win.Spread.CellType.EditBaseCellType, System.Runtime.Serialization.ISerializable
	{
		private const int EmptyCellType_saveVersion = 0;

		public EmptyCellType()
		{
		}

		protected EmptyCellType(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		: base(info, context)
		{
			// The key must have been written by GetObjectData, because SerializationInfo.GetInt32
			// throws when the key is absent.
			int saveVersion = info.GetInt32("EmptyCellType_saveVersion");
		}

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			base.GetObjectData(info, context);
			// This key name must match the one the deserializing constructor reads.
			info.AddValue("EmptyCellType_saveVersion", EmptyCellType_saveVersion);
		}

		public override System.Windows.Forms.Control GetEditorControl(FarPoint.Win.Spread.Appearance appearance, float zoomFactor)
		{
			// Null means this cell type offers no control for editing.
			return null;
		}

		/// <summary>
		/// Using new together with Browsable(false) leaves the base behavior intact but removes the
		/// property from the designer grid.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public new FarPoint.Win.SuperEdit.AcceptsArrowKeys AcceptsArrowKeys
		{
			get
			{
				return base.AcceptsArrowKeys;
			}
			set
			{
				base.AcceptsArrowKeys = value;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public new FarPoint.Win.TextOrientation TextOrientation
		{
			get { return base.TextOrientation; }
			set { base.TextOrientation = value; }
		}

		[System.ComponentModel.Browsable(false)]
		public new double TextRotationAngle
		{
			get
			{
				return base.TextRotationAngle;
			}
			set
			{
				base.TextRotationAngle = value;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public new System.Drawing.StringTrimming StringTrim
		{
			get
			{
				return base.StringTrim;
			}
			set
			{
				base.StringTrim = value;
			}
		}

		public override void CancelEditing()
		{
		}
	}    
}
