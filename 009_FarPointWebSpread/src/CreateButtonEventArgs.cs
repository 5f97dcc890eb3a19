using System;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Passed to <see cref="FarPoint.Web.Spread.RalraNo.CreateButton"/> event handlers.
	/// </summary>
	public class CreateButtonEventArgs : EventArgs 
	{
		string label;
		string cmd;
		bool disabled;
		/// <summary>
		/// Both image URLs start as null and stay null unless a handler assigns them.
		/// </summary>
		string disabledImgUrl;
		string enabledImgUrl;
		/// <summary>
		/// Defaults to true, so a button stays visible unless a handler sets Visible to false; the
		/// constructor never touches it.
		/// </summary>
		bool visible = true;

		/// <summary>
		/// Constructor.
		/// </summary>
		public CreateButtonEventArgs(string label, string command, bool disabled) 
		{
			// Command and Disabled are fixed at construction and have no setters; handlers may
			// change only the label, images and visibility.
			this.cmd = command;
			this.label = label;
			this.disabled = disabled;
		}

		/// <summary>
		/// Returns the command name.
		/// </summary>
		public string Command
		{
			get { return cmd; }
		}

		/// <summary>
		/// Get/Set the label text.
		/// </summary>
		public string Label
		{
			get { return label; }
			set { label = value; }
		}

		/// <summary>
		/// Get if the button is disabled.
		/// </summary>
		public bool Disabled
		{
			get { return disabled; }
		}

		/// <summary>
		/// Get/Set disabled image.
		/// </summary>
		public string DisabledImgUrl
		{
			get { return disabledImgUrl; }
			set { disabledImgUrl = value; }
		}

		/// <summary>
		/// Get/Set enabled image.
		/// </summary>
		public string EnabledImgUrl
		{
			get { return enabledImgUrl; }
			set { enabledImgUrl = value; }
		}

		/// <summary>
		/// Get/Set if the button is visible.
		/// </summary>
		public bool Visible
		{
			get { return visible; }
			set { visible = value; }
		}
	}
}
