using System;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Microsoft.VisualBasic;
namespace SolveDex
{
	internal static class MOD_FTP
	{
		public static bool FTP_Upload_MakeFolder(string FTP_FOLDER, string FTP_SERVER, string FTP_PORT, string FTP_ID, string FTP_PASS)
		{
			FileStream F_Stream;
			bool result = default(bool);
			Stream OutStream = null;
			F_Stream = null;
			FtpWebResponse RptWResp;
			FtpWebResponse RemoteWResp = null;
			Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			try
			{
				string fullPath;
				FtpWebRequest fRemoteWReq;
				fullPath = new StringBuilder().Append("FTP://").Append(FTP_SERVER).Append(":").Append(FTP_PORT).Append("/").Append(FTP_FOLDER).ToString();
				fRemoteWReq = (FtpWebRequest) WebRequest.Create(fullPath);
				// Any exception, including an error reply from the server, is caught below and
				// makes the method return false.
				fRemoteWReq.Method = "MKD";
				fRemoteWReq.Credentials = new NetworkCredential(FTP_ID, FTP_PASS);
				fRemoteWReq.Proxy = null;
				RptWResp = (FtpWebResponse) fRemoteWReq.GetResponse();
				RptWResp.Close();
				result = true;
			}
			catch (System.Exception ex)
			{
				Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
				Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			}
			return result;
		}

		public static bool FTP_Upload(string OrifilePATH, string DesFileName, string FTP_FOLDER, string FTP_SERVER, string FTP_PORT, string FTP_ID, string FTP_PASS, ProgressBar Pbar, Label Plab)
		{
			bool result = default(bool);
			double tFileSize;
			FileStream F_Stream;
			Stream OutStream = null;
			F_Stream = null;
			double nSentSize;
			double Framesize;
			FtpWebResponse RptWResp = null;
			Framesize = 0.0;
			tFileSize = 0.0;
			nSentSize = 0.0;
			string fullPath;
			fullPath = new StringBuilder().Append("FTP://").Append(FTP_SERVER).Append(":").Append(FTP_PORT).Append("/").Append(FTP_FOLDER).Append("/").Append(DesFileName).ToString();
			try
			{
				byte[] xbytes;
				int rbytes;
				FtpWebRequest RemoteWReq;
				RemoteWReq = (FtpWebRequest) WebRequest.Create(fullPath);
				RemoteWReq.Method = "STOR";
				RemoteWReq.Credentials = new NetworkCredential(FTP_ID, FTP_PASS);
				RemoteWReq.Proxy = null;
				OutStream = RemoteWReq.GetRequestStream();
				F_Stream = File.Open(OrifilePATH, FileMode.Open, FileAccess.Read, FileShare.Read);
				xbytes = new byte[4097];
				Framesize = F_Stream.Length;
				Pbar.Value = 0;
				Plab.Text = "";
				while (true)
				{
					rbytes = F_Stream.Read(xbytes, 0, xbytes.Length);
					// An empty file ends the loop at once, before the division on the progress
					// line below can run.
					if (rbytes == 0)
					{
						break;
					}
					OutStream.Write(xbytes, 0, rbytes);
					nSentSize += rbytes;
					Plab.Text = new StringBuilder().Append("업로드 진행 : ").Append(Strings.Format(nSentSize, "###,##0")).Append(" / ").Append(Strings.Format(Framesize, "###,##0")).ToString();
					// The percent is the bytes sent so far over the file length, rounded. For
					// example, 8194 of 16388 bytes gives 50.
					Pbar.Value = checked((int) Math.Round(nSentSize / Framesize * 100.0));
					My.MyProject.Application.DoEvents();
				}
				OutStream.Close();
				// The request stream is closed before GetResponse, which finishes the transfer and
				// waits for the server's reply. An error reply raises a WebException, which is
				// caught below.
				RptWResp = (FtpWebResponse) RemoteWReq.GetResponse();
				Console.WriteLine("Upload complete.");
				Pbar.Value = 0;
				Plab.Text = "진행 : 완료";
				result = true;
			}
			catch (UriFormatException uex)
			{
				Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(uex);
				UriFormatException ex = uex;
				Console.WriteLine(ex.Message);
				Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			}
			catch (IOException ioex)
			{
				Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ioex);
				IOException ex2 = ioex;
				Console.WriteLine(ex2.Message);
				Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			}
			catch (WebException wex)
			{
				Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(wex);
				WebException ex3 = wex;
				Console.WriteLine(ex3.Message);
				Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			}
			finally
			{
				bool vbLateBindingFlag;
				vbLateBindingFlag = RptWResp != null;
				if (vbLateBindingFlag)
				{
					RptWResp.Close();
				}
				vbLateBindingFlag = F_Stream != null;
				if (vbLateBindingFlag)
				{
					F_Stream.Close();
				}
				vbLateBindingFlag = OutStream != null;
				if (vbLateBindingFlag)
				{
					OutStream.Close();
				}
			}
			return result;
		}
	}
}
