#region Import directives
using System;
using System.ComponentModel;
using System.Threading;
#endregion

namespace FarPoint.Excel
{
	/// <summary>
	/// Provides a shared semaphore sized to the processor count.
	/// </summary>
	[EditorBrowsable( EditorBrowsableState.Never )]
	public class ParallelHelper
	{
		// number of threads
        public readonly static int ProcessorCount = Environment.ProcessorCount;

		// thread safe property
		static readonly object syncRoot = new object();
		static Semaphore semaphore;
		public static Semaphore Semaphore
		{
			get
			{
				// The first check avoids taking the lock on every access once the semaphore
				// exists.
				if ( semaphore == null )
				{
					lock ( syncRoot ) // ensure that only one thread can execute this
					{
						//double check that the semaphore wasn't initialised right before this lock
						if ( semaphore == null )
							semaphore = new Semaphore( ProcessorCount, int.MaxValue );
					}
				}

				return semaphore;
			}
		}
	}
}
