/*
 * Downloads a URL to a local file in 1024-byte chunks. Between chunks it calls
 * Application.DoEvents so the UI stays responsive. Setting g_IsStopDownload makes the loop end at
 * the next chunk; the method still returns true and leaves a partial file. VerDownLoad downloads
 * silently. RptDownLoad first creates the target folder and deletes the old file, then reports
 * progress in a DevExpress label and progress bar. Any exception closes whatever streams were
 * opened and returns false.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
namespace SolveDex
{
	internal static class MOD_DOWNLOAD
	{
		private const int BUFFERSIZE = 1024;

		private const int OFFSET = 0;

		/// <summary>
		/// Nothing in these methods clears this flag. Once it is set, every later download ends at
		/// its first chunk and creates an empty file, until a caller sets it back to false.
		/// </summary>
		public static bool g_IsStopDownload = false;

		public static bool VerDownLoad(string tORI_URL, string tDES_FILENAME)
		{
			long totBytes = 0;
			bool result = default(bool);
			WebResponse myWResp = null;
			Stream st = null;
			FileStream so = null;
			try
			{
				WebRequest myWReq;
				int bytesSize;
				byte[] downBytes = new byte[1024 + 1];
				myWReq = WebRequest.Create(tORI_URL);
				myWResp = myWReq.GetResponse();
				long fileSize = myWResp.ContentLength;
				st = myWResp.GetResponseStream();
				so = new FileStream(tDES_FILENAME, FileMode.Create);
				while (true)
				{
					// Read returns 0 at the end of the stream, which takes the else branch, closes
					// all three objects and ends the loop.
					bytesSize = st.Read(downBytes, 0, 1024);
					if (bytesSize > 0 & !g_IsStopDownload)
					{
						so.Write(downBytes, 0, bytesSize);
						totBytes += bytesSize;
						Application.DoEvents();
					}
					else
					{
						so.Close();
						st.Close();
						myWResp.Close();
						Thread.Sleep(50);
						break;
					}
				}
				result = true;
			}
			catch (System.Exception ex)
			{
				Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
				System.Exception pEx = ex;
				try { so?.Close(); st?.Close(); myWResp?.Close(); } catch { }
				Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			}
			return result;
		}

		public static bool RptDownLoad(ref ProgressBarControl progBar, ref LabelControl lblTitle, string tORI_URL, string tDES_FILENAME, string tDesFolder)
		{
			long totBytes = 0;
			bool result = default(bool);
			Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			WebResponse myWResp = null;
			Stream st = null;
			FileStream so = null;
			try
			{
				WebRequest myWReq;
				int bytesSize;
				byte[] downBytes = new byte[1024 + 1];
				string DESFOLDER;
				DESFOLDER = tDesFolder;
				// Errors from creating the folder or deleting the old file are swallowed by those
				// helpers, so the download still goes ahead.
				MakeFolderRPT(DESFOLDER);
				myWReq = WebRequest.Create(tORI_URL);
				myWResp = myWReq.GetResponse();
				long fileSize = myWResp.ContentLength;
				st = myWResp.GetResponseStream();
				DeleteFileDES(tDES_FILENAME);
				so = new FileStream(tDES_FILENAME, FileMode.Create);
				int percent;
				while (true)
				{
					bytesSize = st.Read(downBytes, 0, 1024);
					if (bytesSize > 0 & !g_IsStopDownload)
					{
						so.Write(downBytes, 0, bytesSize);
						totBytes += bytesSize;
						// The ratio is formatted to two decimals, parsed back, and multiplied by
						// 100. For example, 512 of 2048 bytes gives .25 and then 25, and 1 of 3
						// gives .33 and then 33. When ContentLength is unknown (-1) or zero, the
						// percent stays 0.
						percent = fileSize > 0 ? checked((int) Math.Round(Conversions.ToDouble(Strings.Format((double) totBytes / (double) fileSize, "#.00")) * 100.0)) : 0;
						lblTitle.Text = new StringBuilder().Append("[ ").Append(tDES_FILENAME).Append(" ]  ").Append(Conversions.ToString(totBytes)).Append(" / ").Append(Conversions.ToString(fileSize)).Append("    ").Append(Conversions.ToString(percent)).Append(" %").ToString();
						progBar.Text = Conversions.ToString(percent);
						Application.DoEvents();
					}
					else
					{
						so.Close();
						st.Close();
						myWResp.Close();
						Thread.Sleep(50);
						break;
					}
				}
				result = true;
			}
			catch (System.Exception ex)
			{
				Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
				try { so?.Close(); st?.Close(); myWResp?.Close(); } catch { }
				Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			}
			return result;
		}

		public static void MakeFolderRPT(string tf)
		{
			Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			try
			{
				Directory.CreateDirectory(tf);
			}
			catch (System.Exception ex)
			{
				Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
				Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			}
		}

		public static void DeleteFileDES(string tf)
		{
			Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			try
			{
				File.Delete(tf);
			}
			catch (System.Exception ex)
			{
				Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
				Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			}
		}
	}
}
