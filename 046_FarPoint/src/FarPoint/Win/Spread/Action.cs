namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents an action that can be bound to a key in an <see cref="ActionMap"/>.
	/// </summary>
	public abstract class Action
	{
		private bool enabled;

		/// <summary>
		/// Performs the action.
		/// </summary>
		/// <param name="sender">Sender</param>
		public abstract void PerformAction( object sender );

		/// <summary>
		/// Constructor
		/// </summary>
		public Action()
		{
		}

		/// <summary>
		/// Lets derived actions set their initial enabled state; the public constructor leaves
		/// enabled false.
		/// </summary>
		internal Action( bool enabled )
		{
			Enabled = enabled;
		}

		internal virtual bool Enabled
		{
			get
			{
				return this.enabled;
			}
			set
			{
				this.enabled = value;
			}
		}

		internal virtual bool IsPersistent
		{
			get
			{
				return false;
			}
		}
	}
}
