using System.Xml.Serialization;

namespace Renlera.QP.Update.UpdateCommon
{
	/// <summary>
	/// The update centre's new config, config\EUSCInfo.xml.
	/// </summary>
	public class EUSC
	{
		public EUSCBaseInfo BaseInfo=new EUSCBaseInfo();
		[XmlElement("System")]
		public EUSCSystem[] System;
		public EUSCLastUpdateSystem LastUpdateSystem=new EUSCLastUpdateSystem();
	}

	public class EUSCBaseInfo
	{
		public string CachePath;
	}

	/// <summary>
	/// One system that the update centre manages.
	/// </summary>
	public class EUSCSystem
	{
		public string name;
		public string InstallPath;
	}

	public class EUSCLastUpdateSystem
	{
		public string SystemName;
	}
}
