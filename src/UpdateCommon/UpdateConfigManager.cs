using System.Xml;

namespace Renlera.QP.Update.UpdateCommon
{
	/// <summary>
	/// Reads the update centre's old config, config\config.xml: the root's LastUpdateObject attribute
	/// names the system updated last; each MajorSys element is one system, named by its first attribute.
	/// </summary>
	public class UpdateConfigManager
	{
		public static int GetMajorSysCount(string path)
		{
			return Load(path).GetElementsByTagName("MajorSys").Count;
		}

		public static string GetLastTimeUpdateObjectName(string path)
		{
			return Load(path).DocumentElement.GetAttribute("LastUpdateObject");
		}

		/// <summary>
		/// The configuration of the MajorSys element of that name; null when there is none.
		/// </summary>
		public static UpdateConfigItem GetUpdateConfigItem(string path,string majorSysName)
		{
			foreach(XmlElement node in Load(path).GetElementsByTagName("MajorSys"))
			{
				if(node.Attributes.Item(0).InnerText!=majorSysName)
					continue;
				UpdateConfigItem item=new UpdateConfigItem();
				item.MajorSysName=majorSysName;
				item.WebURL=node.GetAttribute("WebURL");
				item.CusCode=node.GetAttribute("CusCode");
				item.LocalTmpPath=node.GetAttribute("LocalTmpPath");
				item.LocalUpdatePath=node.GetAttribute("LocalUpdatePath");
				return item;
			}
			return null;
		}

		private static XmlDocument Load(string path)
		{
			XmlDocument xmlDoc=new XmlDocument();
			xmlDoc.Load(path);
			return xmlDoc;
		}
	}
}
