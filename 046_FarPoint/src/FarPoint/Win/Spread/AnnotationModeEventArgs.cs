/*
 * Cancelable event data holding a drawing surface control and an annotation mode, which outside
 * code can read but only the constructor sets.
 */
namespace FarPoint.Win.Spread;

using System.ComponentModel;
using System.Windows.Forms;

public class AnnotationModeEventArgs : CancelEventArgs
{
	private Control _drawingSurface;

	private AnnotationMode _annotationMode;

	public AnnotationMode AnnotationMode
	{
		get
		{
			return _annotationMode;
		}
		private set
		{
			_annotationMode = value;
		}
	}

	public Control DrawingSurface => _drawingSurface;

	public AnnotationModeEventArgs(Control drawingSurface)
		: this(drawingSurface, AnnotationMode.Legacy)
	{
	}

	/// <summary>
	/// The public constructor routes here with AnnotationMode.Legacy, so only code in this assembly
	/// can pick another mode; Cancel is reset to false explicitly.
	/// </summary>
	internal AnnotationModeEventArgs(Control drawingSurface, AnnotationMode annotationMode)
	{
		_drawingSurface = drawingSurface;
		base.Cancel = false;
		AnnotationMode = annotationMode;
	}
}
