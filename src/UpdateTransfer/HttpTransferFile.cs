using System;
using System.IO;
using System.Net;

namespace Renlera.QP.Update.UpdateTransfer
{
	public class HttpTransferFile
	{
		/// <summary>
		/// GETs url?parameters and writes the answer's body to saveTo. Returns the byte count, or -1
		/// with err set when the request or the write fails.
		/// </summary>
		public static int DownloadFile(string url,string parameters,string saveTo,ref string err)
		{
			try
			{
				using(WebClient client=new WebClient())
				{
					byte[] data=client.DownloadData(url+"?"+parameters);
					File.WriteAllBytes(saveTo,data);
					return data.Length;
				}
			}
			catch(Exception ex)
			{
				err=ex.Message;
				return -1;
			}
		}
	}
}
