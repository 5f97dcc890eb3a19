using System;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents the PrintMessageBox event argument.
	/// </summary>
  public class PrintMessageBoxEventArgs : EventArgs
  {
	// fields
	private SpreadView _aView;
	/// <summary>
	/// These are the message, dialog id and print flags. All of them are read-only.
	/// </summary>
	private string _aMsg;
	private int _aID;
	private bool _aBeginPrint;
	/// <summary>
	/// The four-argument constructor always sets this to false.
	/// </summary>
	private bool _aIsPreview;
	/// <summary>
	/// This is never set in any constructor, so it starts as false.
	/// </summary>
	private bool _aCancel;

	/// <summary>
	/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.PrintMessageBoxEventArgs"/> class
	/// using the abort message, id of the message dialog, and whether it is beginning to print.
	/// </summary>
	/// <param name="view">The <see cref="FarPoint.Win.Spread.SpreadView"/> that raised the event.</param>
	/// <param name="abortMessage">The message displayed when aborting.</param>
	/// <param name="id">The id of the message dialog.</param>
    /// <param name="beginPrinting">Whether the printing process is beginning.</param>
    public PrintMessageBoxEventArgs(SpreadView view, string abortMessage, int id, bool beginPrinting) : this(view, abortMessage, id, beginPrinting, false)
	{
	}

    /// <summary>
    /// All constructors end here. Only this overload can mark the print as a preview.
    /// </summary>
    public PrintMessageBoxEventArgs(SpreadView view, string abortMessage, int id, bool beginPrinting, bool isPreview)
	{
		// The view is stored, but no property exposes it.
		this._aView = view;
		this._aMsg = abortMessage;
		this._aID = id;
		this._aBeginPrint = beginPrinting;
        // A true value means this message box belongs to a print preview rather than a real print.
        this._aIsPreview = isPreview;
	}	
	
	/// <summary>
	/// Gets the abort message.
	/// </summary>
    public string AbortMessage
    {
		get{return this._aMsg;}
	}

	/// <summary>
	/// Gets the id of the message dialog.
	/// </summary>
	public int Id
	{
		get{return this._aID;}
	}

	/// <summary>
	/// Gets a value indicating whether printing is beginning.
	/// </summary>
    public bool BeginPrinting
    {
		get{return this._aBeginPrint;}
	}

    public bool IsPreview
    {
        get { return this._aIsPreview; }
    }

	/// <summary>
	/// Gets or sets a value indicating whether the event should be cancelled.
	/// </summary>
    public bool Cancel
    {
		get{return this._aCancel;}
		// A handler sets this to true to ask the raiser to cancel.
		set{this._aCancel = value;}
	}
  }
}
