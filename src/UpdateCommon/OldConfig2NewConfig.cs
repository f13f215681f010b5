using System.IO;
using System.Xml.Serialization;

namespace Renlera.QP.Update.UpdateCommon
{
	public class OldConfig2NewConfig
	{
		/// <summary>
		/// Reads the new config, EUSCInfo.xml.
		/// </summary>
		public static EUSC GetEUSCInstance(string path)
		{
			EUSC eusc=(EUSC)Read(typeof(EUSC),path);
			if(eusc.System==null)//no System element
				eusc.System=new EUSCSystem[0];
			return eusc;
		}

		/// <summary>
		/// Reads SystemInfos.xml in the system's install folder.
		/// </summary>
		public static SystemInfos GetSystemInfosInstance(string installPath)
		{
			if(!installPath.EndsWith(@"\"))
				installPath+=@"\";
			return (SystemInfos)Read(typeof(SystemInfos),installPath+"SystemInfos.xml");
		}

		private static object Read(System.Type type,string path)
		{
			using(StreamReader reader=new StreamReader(path))
				return new XmlSerializer(type).Deserialize(reader);
		}
	}
}
