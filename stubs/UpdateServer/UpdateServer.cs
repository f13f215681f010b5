// A stand-in for the update web server, which this machine lacks: the update centre's
// download.aspx and the SOAP update's Update/fileinfo.xml. It serves the files of a root folder
// on 127.0.0.1, looking each one up when it is asked for.
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace Renlera.QP.Update.Stubs
{
	public class UpdateServer
	{
		private HttpListener listener=new HttpListener();
		private string root;

		public UpdateServer(string root,int port)
		{
			this.root=root;
			listener.Prefixes.Add("http://127.0.0.1:"+port+"/");
		}

		public void Start()
		{
			listener.Start();
			Thread thread=new Thread(Serve);
			thread.IsBackground=true;
			thread.Start();
		}

		private void Serve()
		{
			while(true)
				Answer(listener.GetContext());
		}

		/// <summary>
		/// .../download.aspx answers with root/MajorSysName[/CusCode]/FileName, any other path with
		/// root/path; a missing file with 404.
		/// </summary>
		private void Answer(HttpListenerContext context)
		{
			HttpListenerRequest request=context.Request;
			string path=root+Uri.UnescapeDataString(request.Url.AbsolutePath);
			if(path.EndsWith("download.aspx"))
			{
				string cusCode=request.QueryString["CusCode"];
				path=root+"/"+request.QueryString["MajorSysName"]+(cusCode==null ? "" : "/"+cusCode)+"/"+request.QueryString["FileName"];
			}
			HttpListenerResponse response=context.Response;
			if(File.Exists(path))
			{
				byte[] data=File.ReadAllBytes(path);
				response.ContentLength64=data.Length;
				response.OutputStream.Write(data,0,data.Length);
			}
			else
				response.StatusCode=404;
			response.Close();
		}

		/// <summary>
		/// UpdateServer.exe root port
		/// </summary>
		public static void Main(string[] args)
		{
			new UpdateServer(args[0],int.Parse(args[1])).Start();
			Console.WriteLine("Serving "+args[0]+" on http://127.0.0.1:"+args[1]+"/");
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
