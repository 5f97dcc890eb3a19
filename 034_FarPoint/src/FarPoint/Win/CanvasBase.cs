using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Windows.Forms;
namespace FarPoint.Win {
	/// <summary>
	/// Class CanvasBase
	/// </summary>
	[ToolboxItem(false)]
	public abstract class CanvasBase : ElementControl {
		/// <summary>
		/// Captions underline the prefixed character unless this is changed.
		/// </summary>
		private HotkeyPrefix prop_HotkeyPrefix = HotkeyPrefix.Show;
		#region Creation, Destruction, Init and Setup code
		/// <summary>Constructor for CanvasBase</summary>
		public CanvasBase() {
			// A plain canvas stays out of tab order and cannot take focus until CanFocus is set.
			Selectable = true;
			CanFocusPriv = false;
			TabStop = false;
			prop_HotkeyPrefix = HotkeyPrefix.Show;
		}
		#endregion
		#region Properties
		/// <summary>Property CanFocus (Boolean)</summary>
		[Category("Behavior")]
		[DefaultValue(false)]
		[PropertyKey("CanvasBase.CanFocus")]
		public override bool CanFocus {
			get {
				return CanFocusPriv;
			}//end get
			// Focusability and the ContainerControl style are switched together, so the two always
			// agree.
			set {
				// set the focus property
				CanFocusPriv = value;
				// set the ControlStyles.ContainerControl property
				SetStyle(ControlStyles.ContainerControl, value);
			}//end set
		}//end CanFocus
		/// <summary>Property HotkeyPrefix (HotkeyPrefix)</summary>
		[Category("Appearance")]
		[DefaultValue(HotkeyPrefix.Show)]
		[PropertyKey("CanvasBase.HotkeyPrefix")]
		public virtual HotkeyPrefix HotkeyPrefix {
			get {
				return prop_HotkeyPrefix;
			}//end get
			// A repaint happens only when the value actually changes.
			set {
				// has the value changed?
				if (prop_HotkeyPrefix != value ) {
					// set the member property
					prop_HotkeyPrefix = value;
					// cause the control's appearance to be updated
					Refresh();
				}//end if
			}//end set
		}//end HotkeyPrefix
		#endregion
		#region Events
		/// <summary>
		/// Fires when the control size has changed
		/// </summary>
		/// <param name="e">EventArgs</param>
		protected override void OnSizeChanged(EventArgs e) {
			base.OnSizeChanged (e);
			// The base handler runs first so the size is already updated when the client area is
			// read again.
			AdjustClientArea();
		}
		/// <summary>
		/// Reset this control's property values
		/// </summary>
		public override void Reset() {
			base.Reset();
			// The caption is set after the base reset, so after a reset the control shows its
			// Name.
			this.Text = this.Name;
		}
		/// <summary>
		/// Reset the Text property to the default control name
		/// </summary>
		public override void ResetText() {
			base.ResetText();
			// This runs after the base call, so the text ends up equal to Name rather than the
			// base default.
			this.Text = this.Name;
		}
		#endregion
		#region Other overrides
		/// <summary>
		/// Adjusts the string format.
		/// </summary>
		/// <param name="fmt">The fmt.</param>
		protected override void AdjustStringFormat(ref StringFormat fmt) {
			// Caption drawing uses the same prefix mode that ProcessMnemonic checks, so the
			// underline shown and the key accepted stay in step.
			fmt.HotkeyPrefix = this.HotkeyPrefix;
		}//end AdjustStringFormat
		/// <summary>
		/// Adjusts the size of the client area
		/// </summary>
		protected override void AdjustClientArea() {

			// obtain area within border
			Rectangle rect = GetClientRectangle();

			// set the element's bounds to the client area
			SetElementBounds (rect);

			// cause the entire canvas to re-paint
			Invalidate(true);
		}//end AdjustClientArea
		/// <summary>
		/// Processes a mnemonic character
		/// </summary>
		/// <param name="charCode">Mnemonic character</param>
		/// <returns>bool</returns>
		protected override bool ProcessMnemonic(char charCode) {
			// is the hotkey prefix enabled?
			if( this.HotkeyPrefix == HotkeyPrefix.Show ) {
				// Is this the hotkey we're looking for?
				if( IsMnemonic(charCode, this.Text) == true && CanFocus) {
					// A mnemonic is taken only when underlining is shown, the character matches
					// the caption and the control can take focus. In every other case false is
					// returned so the key can reach other controls.
					Focus();
					return true;
				}//end if
			}//end if
			return false;
		}
		#endregion
		#region Virtual functions and re-implements
		/// <summary>
		/// Sets the element bounds.
		/// </summary>
		/// <param name="rectInput">The rect input.</param>
		protected virtual void SetElementBounds(Rectangle rectInput) {
		}
		#endregion
		//--------------------------------------------------------------------
		#region Focus management
		/// <summary>
		/// Invoked by framework when this control receives focus
		/// </summary>
		/// <param name="e">EventArgs</param>
		protected override void OnGotFocus(EventArgs e) {
			try {
				// NoFocusChangeException raised during focus handling is absorbed, so receiving
				// focus never fails with it.
				base.OnGotFocus(e);
			}
			catch (NoFocusChangeException) {
			}
		}
		#endregion
		#region Mouse events
		//================================================================
		/// <summary>
		/// Called by the framework when the mouse down event occurs
		/// </summary>
		/// <param name="e">MouseEventArgs</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void OnMouseDown(MouseEventArgs e) {
			base.OnMouseDown(e);
		}//end OnMouseDown()
		//----------------------------------------
		/// <summary>
		/// Called by the framework when the mouse up event occurs
		/// </summary>
		/// <param name="e">MouseEventArgs</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void OnMouseUp(MouseEventArgs e) {
			base.OnMouseUp(e);
		}//end OnMouseUp()
		//----------------------------------------
		#endregion
	}//end class CanvasBase
}//end namespace FarPoint.Win

namespace FarPoint.Win {
	/// <summary>
	/// Class CanvasContainerBase
	/// </summary>
	[ToolboxItem(false)]
	public abstract class CanvasContainerBase : ElementContainerControl {
		/// <summary>
		/// Captions underline the prefixed character unless this is changed.
		/// </summary>
		private HotkeyPrefix prop_HotkeyPrefix = HotkeyPrefix.Show;
		#region Creation, Destruction, Init and Setup code
		/// <summary>Constructor for CanvasContainerBase</summary>
		public CanvasContainerBase() {
			// Unlike CanvasBase, the container is a tab stop by default, though it still cannot
			// take focus until CanFocus is set.
			Selectable = true;
			CanFocusPriv = false;
			TabStop = true;
			prop_HotkeyPrefix = HotkeyPrefix.Show;
		}
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="cloneFrom">Base object from which to copy properties</param>
		public CanvasContainerBase(object cloneFrom) : this(cloneFrom,false) {}
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="cloneFrom">Base object from which to copy properties</param>
		/// <param name="noParent">Indicates whether to copy parent pointer</param>
		public CanvasContainerBase(object cloneFrom, bool noParent) : base(cloneFrom,noParent) {
			// The clone constructor sets the same focus defaults as the default constructor. The
			// copied object does not change them.
			Selectable = true;
			CanFocusPriv = false;
			TabStop = true;
			prop_HotkeyPrefix = HotkeyPrefix.Show;
		}
		#endregion
		#region Properties
		/// <summary>Property CanFocus (Boolean)</summary>
		[Category("Behavior")]
		[DefaultValue(false)]
		[PropertyKey("CanvasContainerBase.CanFocus")]
		public override bool CanFocus {
			get {
				return CanFocusPriv;
			}//end get
			// Focusability and the ContainerControl style are switched together, so the two always
			// agree.
			set {
				// set the focus property
				CanFocusPriv = value;
				// set the ControlStyles.ContainerControl property
				SetStyle(ControlStyles.ContainerControl, value);
			}//end set
		}//end CanFocus
		/// <summary>Property HotkeyPrefix (HotkeyPrefix)</summary>
		[Category("Appearance")]
		[DefaultValue(HotkeyPrefix.Show)]
		[PropertyKey("CanvasContainerBase.HotkeyPrefix")]
		public virtual HotkeyPrefix HotkeyPrefix {
			get {
				return prop_HotkeyPrefix;
			}//end get
			// A repaint happens only when the value actually changes.
			set {
				// has the value changed?
				if (prop_HotkeyPrefix != value ) {
					// set the member property
					prop_HotkeyPrefix = value;
					// cause the control's appearance to be updated
					this.Refresh();
				}//end if
			}//end set
		}//end HotkeyPrefix
		#endregion
		#region Events
		/// <summary>
		/// Fires when the control size has changed
		/// </summary>
		/// <param name="e">EventArgs</param>
		protected override void OnSizeChanged(EventArgs e) {
			base.OnSizeChanged (e);
			// The base handler runs first so the size is already updated when the client area is
			// read again.
			AdjustClientArea();
		}
		/// <summary>
		/// Reset this control's property values
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Reset() {
			base.Reset();
			// The caption is set after the base reset, so after a reset the control shows its
			// Name.
			this.Text = this.Name;
		}
		/// <summary>
		/// Reset the Text property to the default control name
		/// </summary>
		public override void ResetText() {
			base.ResetText();
			// This runs after the base call, so the text ends up equal to Name rather than the
			// base default.
			this.Text = this.Name;
		}
		#endregion
		#region Other overrides
		/// <summary>
		/// Adjusts the string format.
		/// </summary>
		/// <param name="fmt">The fmt.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void AdjustStringFormat(ref StringFormat fmt) {
				// Caption drawing uses the same prefix mode that ProcessMnemonic checks, so the
				// underline shown and the key accepted stay in step.
				fmt.HotkeyPrefix = this.HotkeyPrefix;
		}//end AdjustStringFormat
		/// <summary>
		/// Adjusts the size of the client area
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void AdjustClientArea() {

			// obtain area within border
			Rectangle rect = GetClientRectangle();

			// set the element's bounds to the client area
			SetElementBounds (rect);

			// cause the entire canvas to re-paint
			Invalidate(true);
		}//end AdjustClientArea
		/// <summary>
		/// Processes a mnemonic character
		/// </summary>
		/// <param name="charCode">Mnemonic character</param>
		/// <returns>bool</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override bool ProcessMnemonic(char charCode) {
			// is the hotkey prefix enabled?
			if( this.HotkeyPrefix == HotkeyPrefix.Show ) {
				// Is this the hotkey we're looking for?
				if( IsMnemonic(charCode, this.Text) == true && CanFocus) {
					// A mnemonic is taken only when underlining is shown, the character matches
					// the caption and the control can take focus. In every other case false is
					// returned so the key can reach other controls.
					Focus();
					return true;
				}//end if
			}//end if
			return false;
		}
		#endregion
		#region Virtual functions and re-implements
		/// <summary>
		/// Sets the element bounds.
		/// </summary>
		/// <param name="rectInput">The rect input.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void SetElementBounds(Rectangle rectInput) {
		}
		#endregion
		//--------------------------------------------------------------------
		#region Focus management
		/// <summary>
		/// Invoked by framework when this control receives focus
		/// </summary>
		/// <param name="e">EventArgs</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void OnGotFocus(EventArgs e) {
			try {
				// NoFocusChangeException raised during focus handling is absorbed, so receiving
				// focus never fails with it.
				base.OnGotFocus(e);
			}
			catch (NoFocusChangeException) {
			}
		}
		#endregion
		#region Mouse events
		//================================================================
		/// <summary>
		/// Called by the framework when the mouse down event occurs
		/// </summary>
		/// <param name="e">MouseEventArgs</param>
		protected override void OnMouseDown(MouseEventArgs e) {
			base.OnMouseDown(e);
		}//end OnMouseDown()
		//----------------------------------------
		/// <summary>
		/// Called by the framework when the mouse up event occurs
		/// </summary>
		/// <param name="e">MouseEventArgs</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void OnMouseUp(MouseEventArgs e) {
			base.OnMouseUp(e);
		}//end OnMouseUp()
		//----------------------------------------
		#endregion
	}//end class CanvasContainerBase
}//end namespace FarPoint.Win

namespace FarPoint.Win {
	/// <summary>
	/// Class CheckBoxPicture
	/// </summary>
	[Serializable, TypeConverter(typeof(CheckBoxPictureConverter))]
	public class CheckBoxPicture : IDisposable {
		private bool disposed;
		private System.Drawing.Image[] images;
		#region Constructors
		/// <summary>
		/// The constructor
		/// </summary>
		public CheckBoxPicture() {
			this.disposed = false;
			// Nine slots, one per state. The named properties use this layout: 0 False, 1 True, 2
			// FalsePressed, 3 TruePressed, 4 Indeterminate, 5 IndeterminatePressed, 6
			// FalseDisabled, 7 TrueDisabled, 8 IndeterminateDisabled. Every slot starts null.
			this.images = new System.Drawing.Image[9];
		}//end CheckBoxPicture
		#endregion
		#region Indexers
		/// <summary>
		/// Indexer to assigned to protected image collection with index as parameter.
		/// </summary>
		public Image this[int index] { 
			get { 
				return this.images[index]; 
			}
			set {
				// Every setter checks for Metafile in the same way, so an image stored through any
				// path is handled the same. An index outside 0 to 8 throws
				// IndexOutOfRangeException when the array is read or written.
				if (value is Metafile) {
					value = Picture.ForceBitmapSquareFromMetafile(value);
				}
				this.images[index] = value; 
			}
		}//end public Image this[int index]
		/// <summary>
		/// Indexer to assigned to protected image collection with CheckBoxPictureIndex as parameter.
		/// </summary>
		public Image this[CheckBoxPictureIndex index] { 
			get { 
				return this.images[(int)index]; 
			}
			set {
				// The enum value is cast straight to an array slot, so CheckBoxPictureIndex must
				// keep the slot numbers used by the named properties, for example TruePressed is
				// 3.
				if (value is Metafile) {
					value = Picture.ForceBitmapSquareFromMetafile(value);
				}
				this.images[(int)index] = value;
			}
		}//end public Image this[CheckBoxPictureIndex index]
		#endregion
		#region Properties
		/// <summary>
		/// Image for the unchecked state.
		/// </summary>
		[PropertyKey("CheckBoxPicture.False")]
		[DefaultValue(null)]
		[Editor("System.Drawing.Design.ImageEditor, System.Drawing.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[TypeConverter(typeof(FpImageConverter))]
		public Image False {
			get {
				return this.images[0];
			}
			set {
				if (value is Metafile) {
					value = Picture.ForceBitmapSquareFromMetafile(value);
				}
				this.images[0] = value;
			}
		}//end False
		/// <summary>
		/// Image for the unchecked disabled state.
		/// </summary>
		[PropertyKey("CheckBoxPicture.FalseDisabled")]
		[DefaultValue(null)]
		[Editor("System.Drawing.Design.ImageEditor, System.Drawing.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[TypeConverter(typeof(FpImageConverter))]
		public Image FalseDisabled {
			get {
				return this.images[6];
			}
			set {
				if (value is Metafile) {
					value = Picture.ForceBitmapSquareFromMetafile(value);
				}
				this.images[6] = value;
			}
		}//end FalseDisabled
		/// <summary>
		/// Image for the unchecked pressed state.
		/// </summary>
		[PropertyKey("CheckBoxPicture.FalsePressed")]
		[DefaultValue(null)]
		[Editor("System.Drawing.Design.ImageEditor, System.Drawing.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[TypeConverter(typeof(FpImageConverter))]
		public Image FalsePressed {
			get {
				return this.images[2];
			}
			set {
				if (value is Metafile) {
					value = Picture.ForceBitmapSquareFromMetafile(value);
				}
				this.images[2] = value;
			}
		}//end FalsePressed
		/// <summary>
		/// Image for the indeterminate state.
		/// </summary>
		[PropertyKey("CheckBoxPicture.Indeterminate")]
		[DefaultValue(null)]
		[Editor("System.Drawing.Design.ImageEditor, System.Drawing.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[TypeConverter(typeof(FpImageConverter))]
		public Image Indeterminate {
			get {
				return this.images[4];
			}
			set {
				if (value is Metafile) {
					value = Picture.ForceBitmapSquareFromMetafile(value);
				}
				this.images[4] = value;
			}
		}//end Indeterminate
		/// <summary>
		/// Image for the indeterminate disabled state.
		/// </summary>
		[PropertyKey("CheckBoxPicture.IndeterminateDisabled")]
		[DefaultValue(null)]
		[Editor("System.Drawing.Design.ImageEditor, System.Drawing.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[TypeConverter(typeof(FpImageConverter))]
		public Image IndeterminateDisabled {
			get {
				return this.images[8];
			}
			set {
				if (value is Metafile) {
					value = Picture.ForceBitmapSquareFromMetafile(value);
				}
				this.images[8] = value;
			}
		}//end IndeterminateDisabled
		/// <summary>
		/// Image for the indeterminate pressed state.
		/// </summary>
		[PropertyKey("CheckBoxPicture.IndeterminatePressed")]
		[DefaultValue(null)]
		[Editor("System.Drawing.Design.ImageEditor, System.Drawing.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[TypeConverter(typeof(FpImageConverter))]
		public Image IndeterminatePressed {
			get {
				return this.images[5];
			}
			set {
				if (value is Metafile) {
					value = Picture.ForceBitmapSquareFromMetafile(value);
				}
				this.images[5] = value;
			}
		}//end IndeterminatePressed
		/// <summary>
		/// Image for the checked state.
		/// </summary>
		[PropertyKey("CheckBoxPicture.True")]
		[DefaultValue(null)]
		[Editor("System.Drawing.Design.ImageEditor, System.Drawing.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[TypeConverter(typeof(FpImageConverter))]
		public Image True {
			get {
				return this.images[1];
			}
			set {
				if (value is Metafile) {
					value = Picture.ForceBitmapSquareFromMetafile(value);
				}
				this.images[1] = value;
			}
		}//end True
		/// <summary>
		/// Image for the checked disabled state.
		/// </summary>
		[PropertyKey("CheckBoxPicture.TrueDisabled")]
		[DefaultValue(null)]
		[Editor("System.Drawing.Design.ImageEditor, System.Drawing.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[TypeConverter(typeof(FpImageConverter))]
		public Image TrueDisabled {
			get {
				return this.images[7];
			}
			set {
				if (value is Metafile) {
					value = Picture.ForceBitmapSquareFromMetafile(value);
				}
				this.images[7] = value;
			}
		}//end TrueDisabled
		/// <summary>
		/// Image for the checked pressed state.
		/// </summary>
		[PropertyKey("CheckBoxPicture.TruePressed")]
		[DefaultValue(null)]
		[Editor("System.Drawing.Design.ImageEditor, System.Drawing.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[TypeConverter(typeof(FpImageConverter))]
		public Image TruePressed {
			get {
				return this.images[3];
			}
			set {
				if (value is Metafile) {
					value = Picture.ForceBitmapSquareFromMetafile(value);
				}
				this.images[3] = value;
			}
		}//end TruePressed
		#endregion
		/// <summary>
		/// Disposes the CheckBoxPicture object.
		/// </summary>
		public void Dispose() {
			Dispose(true);
		}
		/// <summary>
		/// Determines whether the CheckBoxPicture object has been disposed.
		/// </summary>
		[Browsable(false)]
		public bool IsDisposed {
			get {
				return disposed;
			}
		}
		/// <summary>
		/// Supports dispose pattern for cleanup.
		/// </summary>
		public virtual void Dispose(bool disposing) {
			// Only the first call with disposing true does any work; later calls and
			// Dispose(false) leave everything as it is.
			if (this.disposed == false && disposing == true) {
				this.disposed = true;

				// Every stored image is disposed, including one that a caller still holds
				// elsewhere. Null slots are skipped.
				for (int i = 0; i < this.images.Length; i++) {
					if (this.images[i] != null) {
						this.images[i].Dispose();
					}
				}
				// Disposing is marked done, so a finalizer run is not needed.
				GC.SuppressFinalize(this);
			}//end if
		}//end Dispose
	}//end class CheckBoxPicture
}//end namespace FarPoint.Win

/// <summary>
/// This converter lets the designer expand the nine images as sub-properties and rebuild the holder
/// from their values.
/// </summary>
internal class CheckBoxPictureConverter : System.ComponentModel.ExpandableObjectConverter {
    public override object CreateInstance(System.ComponentModel.ITypeDescriptorContext context, System.Collections.IDictionary propValues) {
        // A missing key or a value that is not an Image gives null, so that state simply has no
        // picture.
        System.Drawing.Image image1 = (propValues["False"] is System.Drawing.Image ? ((System.Drawing.Image)propValues["False"]) : null);
        System.Drawing.Image image2 = (propValues["FalsePressed"] is System.Drawing.Image ? ((System.Drawing.Image)propValues["FalsePressed"]) : null);
        System.Drawing.Image image3 = (propValues["FalseDisabled"] is System.Drawing.Image ? ((System.Drawing.Image)propValues["FalseDisabled"]) : null);
        System.Drawing.Image image4 = (propValues["Indeterminate"] is System.Drawing.Image ? ((System.Drawing.Image)propValues["Indeterminate"]) : null);
        System.Drawing.Image image5 = (propValues["IndeterminatePressed"] is System.Drawing.Image ? ((System.Drawing.Image)propValues["IndeterminatePressed"]) : null);
        System.Drawing.Image image6 = (propValues["IndeterminateDisabled"] is System.Drawing.Image ? ((System.Drawing.Image)propValues["IndeterminateDisabled"]) : null);
        System.Drawing.Image image7 = (propValues["True"] is System.Drawing.Image ? ((System.Drawing.Image)propValues["True"]) : null);
        System.Drawing.Image image8 = (propValues["TruePressed"] is System.Drawing.Image ? ((System.Drawing.Image)propValues["TruePressed"]) : null);
        System.Drawing.Image image9 = (propValues["TrueDisabled"] is System.Drawing.Image ? ((System.Drawing.Image)propValues["TrueDisabled"]) : null);
        // A new holder is built each time; the old instance and its images are left as they were.
        FarPoint.Win.CheckBoxPicture picture1 = new FarPoint.Win.CheckBoxPicture();
        // Values go through the enum indexer so the Metafile handling in the setter applies here
        // too.
        picture1[FarPoint.Win.CheckBoxPictureIndex.False] = image1;
        picture1[FarPoint.Win.CheckBoxPictureIndex.FalsePressed] = image2;
        picture1[FarPoint.Win.CheckBoxPictureIndex.FalseDisabled] = image3;
        picture1[FarPoint.Win.CheckBoxPictureIndex.Indeterminate] = image4;
        picture1[FarPoint.Win.CheckBoxPictureIndex.IndeterminatePressed] = image5;
        picture1[FarPoint.Win.CheckBoxPictureIndex.IndeterminateDisabled] = image6;
        picture1[FarPoint.Win.CheckBoxPictureIndex.True] = image7;
        picture1[FarPoint.Win.CheckBoxPictureIndex.TruePressed] = image8;
        picture1[FarPoint.Win.CheckBoxPictureIndex.TrueDisabled] = image9;
        return picture1;
    }//end CreateInstance
    /// <summary>
    /// Returning true makes the designer call CreateInstance whenever one image sub-property
    /// changes, instead of setting it on the existing object.
    /// </summary>
    public override bool GetCreateInstanceSupported(System.ComponentModel.ITypeDescriptorContext context) {
        return true;
    }
}
