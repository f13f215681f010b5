/*
 * Picks the IVersion implementation from the environment and config files. An unset QPUpdate_Home
 * yields SoapUpdateVersion. Otherwise old-format config reads config/config.xml to name the major
 * system: the only one, or the last updated when there are several. New-format config loads
 * EUSCInfo.xml, finds the last updated system, or the first one on first run, and converts only
 * that system's settings. Null comes back when the config file is missing, no system is listed, or
 * the last-updated name matches none.
 */
using System;
using System.IO;
using System.Xml;
using Renlera.QP.Update.UpdateCommon;

namespace Renlera.QP.Update.CheckVersion
{
	/// <summary>
	/// 版本更新工厂
	/// </summary>
	public class VersionFactory
	{
		private string majorSysName=string.Empty;//当前管理的主系统名字

		private VersionFactory()
		{
			
		}

		/// <summary>
		/// 开启版本更新
		/// </summary>
		/// <returns></returns>
		public static IVersion NewInstance()
		{
			IVersion version=null;
			string majorSysName=string.Empty ;

			if(IsOldEUSVersion())
				return new SoapUpdateVersion();

			if(!UpdateCommomMethod.IsNewFormatConfig())
			{
				// EUSCInstallPath ends in a backslash, so "C:\EUS" becomes
				// "C:\EUS\config/config.xml".
				string configXML=EUSCInstallPath()+"config/config.xml";
				if(!File.Exists(configXML))
					return null;//没找到配置文件
				int count=UpdateConfigManager.GetMajorSysCount(configXML);

			// A count of zero leaves majorSysName empty, and it is passed on to
			// GetUpdateConfigItem as is.
			if(count==0) 
			{
			}
			else if(count ==1)
			{
				XmlDocument xmlDoc=new XmlDocument();
				xmlDoc.Load(configXML);
				XmlNodeList listNode=xmlDoc.GetElementsByTagName("MajorSys");
				// The name is the first attribute of the first MajorSys element, so attribute
				// order in the file matters.
				majorSysName=listNode.Item(0).Attributes.Item(0).InnerText;
			}
			else if(count >1)
				majorSysName=UpdateConfigManager.GetLastTimeUpdateObjectName(configXML);
			version=new EUSVersion(UpdateConfigManager.GetUpdateConfigItem(configXML,majorSysName)) ;
			}
			else
			{
				UpdateConfigItem item=new UpdateConfigItem();
				string EuscPath=EUSCInstallPath()+@"\config\EUSCInfo.xml";
				EUSC euscItem=OldConfig2NewConfig.GetEUSCInstance(EuscPath);
				
				string MajorSysPath=null;
				// The array is sized for every system, but only CurrentSystemIndex is filled. That
				// is the only index EUSVersion reads.
				SystemInfos[] SysArray=new SystemInfos[euscItem.System.Length];

				//第一次运行
				if(euscItem.LastUpdateSystem.SystemName==null || euscItem.LastUpdateSystem.SystemName.Length==0)
				{
					if(euscItem.System.Length==0)
						return null;

					MajorSysPath=euscItem.System[0].InstallPath;
					item.CurrentSystemIndex=0;
				}
				else
				{
					// The match is by name, and no match leaves MajorSysPath null, so null is
					// returned below.
					for(int i=0;i<euscItem.System.Length;i++)
					{
						if(euscItem.System[i].name==euscItem.LastUpdateSystem.SystemName)
						{
							MajorSysPath=euscItem.System[i].InstallPath;
							item.CurrentSystemIndex=i;
							break;
						}
					}
				}
				if(MajorSysPath!=null)
					SysArray[item.CurrentSystemIndex]=OldConfig2NewConfig.GetSystemInfosInstance(MajorSysPath);
				else
					return null;
				item.EuscInfo=euscItem;
				item.SystemInfos=SysArray;
					
				version=new EUSVersion(item);
			}
			return version;
		}

		public static IVersion NewInstance(string productInstallPath)
		{
			// productInstallPath is not used. The result wraps whatever config the last EUSVersion
			// constructor stored.
			return new EUSVersion(UpdateDefinition.config);
		}

		private static bool IsOldEUSVersion()
		{
			string eusHome=Environment.GetEnvironmentVariable("QPUpdate_Home");
			// An unset variable selects the registry-based SoapUpdate mechanism. It also ensures
			// EUSCInstallPath is only reached when the variable exists.
			if(eusHome==null)
				return true;
			return false;
		}
		private static string EUSCInstallPath()
		{
			string euscPath=Environment.GetEnvironmentVariable("QPUpdate_Home");
			if(!euscPath.EndsWith(@"\"))
				euscPath+=@"\";
			return euscPath;
		}
	}
}
