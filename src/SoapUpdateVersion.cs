/*
 * Checks for updates through the registry and a web catalogue instead of config files. The local
 * version comes from the curVersion value under HKLM Software\Renlera\QuickPass\Update. The server
 * address comes from RenleraServer under the Common key, and is cut back to scheme, host and port
 * to locate Update/fileinfo.xml. The catalogue is read into a DataSet, and its highest Version row
 * is compared with the local value.
 */
using System;
using Microsoft.Win32;
using System.Net;
using System.Data;
using System.IO;

namespace Renlera.QP.Update.CheckVersion
{
	/// <summary>
	/// SoapUpdate是为QuickPass4.1增加的更新机制
	/// </summary>
	public class SoapUpdateVersion : IVersion
	{
		public SoapUpdateVersion()
		{
		}

		/// <summary>
		/// EUS主应用系统软件是否需要更新
		/// </summary>
		/// <returns></returns>
		public bool IsNeedUpdate()
		{
			// A missing local version returns true before any server request. Otherwise an update
			// is needed only when the local version is below the server's highest.
			bool retValue;

			string currentVersion=string.Empty;
			string lastedVersion=string.Empty;

			currentVersion=GetMajorSysCurVersion();
			if(currentVersion.CompareTo("1.0.0.0")==0) 
				return true;//不存在 则返回true
			
			lastedVersion=GetMajorSysLastedVersion();
			if(new Version(currentVersion).CompareTo(new Version(lastedVersion))<0)
				retValue=true;
			else 
				retValue=false;
			return retValue;
		}

		/// <summary>
		/// 获取应用程序的路径
		/// </summary>
		/// <returns></returns>
		public string GetEUSPath()
		{
			// The path is fixed and does not depend on QPUpdate_Home.
			return "c:/QuickPass/SoapUpdate.exe";
			
		}

		/// <summary>
		/// 返回客户端上软件的版本
		/// </summary>
		/// <returns></returns>
		public string GetMajorSysCurVersion()
		{
			string curVersion=string.Empty;

			RegistryKey software=Registry.LocalMachine.OpenSubKey("Software");
			RegistryKey renlera=software?.OpenSubKey("Renlera");
			RegistryKey qp=renlera?.OpenSubKey("QuickPass");
			RegistryKey update=qp?.OpenSubKey("Update");

			try
			{
				curVersion=update.GetValue("curVersion").ToString();
			}
			catch
			{
				curVersion="1.0.0.0";
			}
	
			return curVersion;
		}



		/// <summary>
		/// 返回Web服务器上版本存放的信息
		/// </summary>
		/// <returns></returns>
		protected string GetMajorSysLastedVersion()
		{
			string lastedVersion=string.Empty;
			string filePath=string.Empty;

			// These opens have no null checks, so a missing key or RenleraServer value throws out
			// to IsNeedUpdate's caller.
			RegistryKey software=Registry.LocalMachine.OpenSubKey("Software");
			RegistryKey renlera=software.OpenSubKey("Renlera");
			RegistryKey qp=renlera.OpenSubKey("QuickPass");
			RegistryKey common=qp.OpenSubKey("Common");
			filePath=common.GetValue("RenleraServer").ToString();

			//剔出http://ip:port/（可能包含应用名）
			if(!filePath.EndsWith("/"))
				filePath+="/";
			int nPos=filePath.IndexOf("/",filePath.IndexOf("/",filePath.IndexOf("/")+1)+1);
			filePath=filePath.Substring(0,nPos) + @"/" + @"Update/fileinfo.xml";

			//下载文件
			WebRequest CatalogRequest=WebRequest.Create(filePath);
			Stream CatalogStream=CatalogRequest.GetResponse().GetResponseStream();
			DataSet SourceSet=new DataSet();
			// XmlReadMode.Auto infers the schema, and the first inferred table must carry a
			// Version column.
			SourceSet.ReadXml(CatalogStream,XmlReadMode.Auto);
			CatalogStream.Close();

			//比较版本 
			DataTable xmlTable=SourceSet.Tables[0];
			// Keeps the highest Version over all rows. For example, "1.2", "1.10" and "1.3" give
			// "1.10" because the comparison is numeric, not textual. An empty table returns an
			// empty string, which the Version parse in IsNeedUpdate then rejects.
			for(int i=xmlTable.Rows.Count-1;i >=0;i--)
			{	
				if(lastedVersion.Length==0 || new Version(xmlTable.Rows[i]["Version"].ToString()).CompareTo(new Version(lastedVersion)) >0)
					lastedVersion=xmlTable.Rows[i]["Version"].ToString();
			}

			return lastedVersion;
		}
		public bool IsForceUpdate()
		{
			return false;
		}
	}
}
