using System.Xml;

namespace Renlera.QP.Update.UpdateCommon
{
	/// <summary>
	/// A system's version file, &lt;system&gt;.ClientInfo.xml; the version is its MajorSysVersion element.
	/// </summary>
	public class ClientInfoXML
	{
		public string MajorSysVersion;

		public ClientInfoXML(string path)
		{
			XmlDocument xmlDoc=new XmlDocument();
			xmlDoc.Load(path);
			MajorSysVersion=xmlDoc.GetElementsByTagName("MajorSysVersion").Item(0).InnerText;
		}
	}
}
