/*
 * Lets Build report progress through an IHBProgress. Cancel checks are forwarded, and position and
 * increment messages become status text with a fraction of 0. Begin, end, parameter and visual
 * settings are ignored, and EnableCancel always returns true.
 */
using BRASATEC.Application;
using BRASATEC.MBC.HB;

namespace BRASATEC.MBC.Project
{
	public class HBProgressAdapter : IProgressMeter
	{
		private IHBProgress progress;

		public HBProgressAdapter(IHBProgress progress)
		{
			this.progress = progress;
		}

		void IProgressMeter.Begin()
		{
            // do nothing
		}

		bool IProgressMeter.CheckForCancel()
		{
			return progress.CheckForCancel();
		}

		bool IProgressMeter.EnableCancel(bool bEnable)
		{
            return true;
		}

		void IProgressMeter.EnableVisualProgress(bool bEnable)
		{
            // do nothing
        }

		void IProgressMeter.IncrementPosition(string strMsg)
		{
			progress.SetStatusMessage(strMsg, 0);
		}

		void IProgressMeter.SetParameters(int iMin, int iMax, int iIncrement)
		{
            // do nothing
        }

		void IProgressMeter.SetPosition(int iPosition, string strMsg)
		{
			progress.SetStatusMessage(strMsg, 0);
		}

		void IProgressMeter.End()
		{
            // do nothing
		}
	}
}
