/*
 * Decides whether the main application needs an update by comparing two ClientInfo.xml files. One
 * is downloaded from the server into a cache folder and the other is read from the local install
 * folder. Settings come from an UpdateConfigItem, either through the new-format SystemInfos entry
 * at CurrentSystemIndex or through the old flat fields, as UpdateCommomMethod.IsNewFormatConfig
 * decides. The constructor publishes the config to UpdateDefinition.config, and each check leaves
 * the parsed files in UpdateDefinition.newXML and oldXML for other code.
 */
using System;
using System.IO;
using Renlera.QP.Update.UpdateCommon;
using Renlera.QP.Update.UpdateTransfer;

namespace Renlera.QP.Update.CheckVersion
{
	/// <summary>
	/// 关于EUS Update版本的管理器
	/// </summary>
	public class EUSVersion : IVersion
	{
		private UpdateConfigItem config=null;

		public EUSVersion(UpdateConfigItem config)
		{
			this.config=config;
			// The shared static copy is what VersionFactory.NewInstance(string) later wraps, so
			// that overload depends on this constructor having run.
			UpdateDefinition.config=config;
		}

		/// <summary>
		/// EUS主应用系统软件是否需要更新
		/// </summary>
		/// <returns></returns>
		public bool IsNeedUpdate()
		{
			bool retValue=true;

			if(UpdateCommomMethod.IsNewFormatConfig())
				retValue=EUSNewVersionCheck();
			else
				retValue=EUSOldVersionCheck();
			return retValue;
		}

		private bool EUSNewVersionCheck()
		{
			bool retValue=true;
			string lastedVersion=null;//下载服务器上最新的版本
			string currentVersion=null;//本地目录上的版本
			
			// The server file is fetched before the local one is read, so a failed download throws
			// before UpdateDefinition.oldXML is set.
			lastedVersion=GetMajorSysLatestVersion(
				config.SystemInfos[config.CurrentSystemIndex].UpdateInfo.DownloadURL,
				config.SystemInfos[config.CurrentSystemIndex].SystemName,
				config.SystemInfos[config.CurrentSystemIndex].OptionalInfo.CusCode,
				config.EuscInfo.BaseInfo.CachePath);
			currentVersion=GetMajorSysCurVersion();
			
			retValue=CompareVersion(currentVersion,lastedVersion);
			return retValue;
		}

		private bool EUSOldVersionCheck()
		{
			
			bool retValue=true;
			string lastedVersion=null;//下载服务器上最新的版本
			string currentVersion=null;//本地目录上的版本
			
			lastedVersion=GetMajorSysLatestVersion(config.WebURL,config.MajorSysName,config.CusCode,config.LocalTmpPath);
			currentVersion=GetMajorSysCurVersion();
			
			retValue=CompareVersion(currentVersion,lastedVersion);
			return retValue;
		}

		private bool CompareVersion(string curVer,string lastedVer)
		{
			bool retValue=false;
			if(curVer.CompareTo("1.0.0.0")==0) 
				return true;
			if(new Version(lastedVer).CompareTo(new Version(curVer))>0)
				retValue=true;
			else if(new Version(lastedVer).CompareTo(new Version(curVer))==0)
				retValue=false;//相同不提示
			return retValue;
		}

		/// <summary>
		/// 返回EUS更新程序 的路径信息
		/// </summary>
		/// <returns></returns>
		public string GetEUSPath()
		{
			
			// For example, QPUpdate_Home "C:\QP" becomes "C:\QP\EUS.exe", and a value already
			// ending in a backslash gets no second one.
			string EUSPath=Environment.GetEnvironmentVariable("QPUpdate_Home");
			if(!EUSPath.EndsWith(@"\"))
				EUSPath+=@"\";
			EUSPath+="EUS.exe";

			return EUSPath;
		}

		/// <summary>
		/// 返回Web服务器上版本存放的信息
		/// </summary>
		/// <returns></returns>
		protected string GetMajorSysLatestVersion(string url, string majorSysName, string cusCode,string cachePath)
		{
			string urlPath=url + @"/download.aspx";
			string szParams = "";
			string clientInfoFile=String.Empty;
			// A non-empty customer code selects OpType 5 and adds CusCode, while an empty code
			// selects OpType 4. For example, name "QP" with code "C1" gives
			// "OpType=5&FileName=QP.ClientInfo.xml&MajorSysName=QP&CusCode=C1".
			if(cusCode.Length!=0)
			{
				szParams = "OpType=5&FileName=";
				clientInfoFile=majorSysName + ".ClientInfo.xml";
				szParams+=clientInfoFile;
				szParams+="&MajorSysName="+majorSysName;
				szParams+="&CusCode="+cusCode;
			}
			else
			{
				szParams = "OpType=4&FileName=";
				clientInfoFile=majorSysName + ".ClientInfo.xml";
				szParams+=clientInfoFile;
				szParams+="&MajorSysName="+majorSysName;
			}
			string err=string.Empty;
			string localClientInfoFile=String.Empty;
			int ret=0;
			localClientInfoFile = cachePath + @"\" + majorSysName + ".ClientInfo.xml";
			ret = HttpTransferFile.DownloadFile(urlPath, szParams, localClientInfoFile,ref err);
			// Only a negative return counts as failure, and zero or positive values go on to parse
			// the saved file.
			if(ret < 0)
				throw new Exception("获取下载服务器上版本文件("+majorSysName + ".ClientInfo.xml)失败！下载函数返回值:"+ret.ToString());
			
			UpdateDefinition.newXML= new ClientInfoXML(localClientInfoFile);

			return UpdateDefinition.newXML.MajorSysVersion;
		}
		

		/// <summary>
		/// 返回客户端上的主应用软件的版本
		/// </summary>
		/// <returns></returns>
		public string GetMajorSysCurVersion()
		{
			string sVersion=string.Empty;
			string localClientInfo=string.Empty;
			
			// Old format builds the path from LocalUpdatePath and MajorSysName, and new format
			// from the current system's InstallPath and SystemName. Both yield
			// "<folder>\<name>.ClientInfo.xml".
			if(!UpdateCommomMethod.IsNewFormatConfig())
			{
				localClientInfo=config.LocalUpdatePath;
				if(!localClientInfo.EndsWith(@"\"))
					localClientInfo+=@"\";
				localClientInfo=localClientInfo + config.MajorSysName + @".ClientInfo.xml";
			}
			else
			{
				localClientInfo=config.SystemInfos[config.CurrentSystemIndex].BaseInfo.InstallPath;
				if(!localClientInfo.EndsWith(@"\"))
					localClientInfo+=@"\";
				localClientInfo=localClientInfo + config.SystemInfos[config.CurrentSystemIndex].SystemName + @".ClientInfo.xml";
			}

			if(!File.Exists(localClientInfo))//如果文件不存在
			{
				UpdateDefinition.oldXML=null;
				return "1.0.0.0";
			}

			UpdateDefinition.oldXML=new ClientInfoXML(localClientInfo);

			sVersion=UpdateDefinition.oldXML.MajorSysVersion;
			
			return sVersion;
		}

		/// <summary>
		/// This implementation never asks for a forced update.
		/// </summary>
		public bool IsForceUpdate()
		{ 
			return false;
		}
	}
}
