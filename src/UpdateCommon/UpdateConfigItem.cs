namespace Renlera.QP.Update.UpdateCommon
{
	/// <summary>
	/// One system's update configuration: the old config (config.xml) fills the first five members,
	/// the new config (EUSCInfo.xml) the last three.
	/// </summary>
	public class UpdateConfigItem
	{
		public string WebURL=string.Empty;
		public string MajorSysName=string.Empty;
		public string CusCode=string.Empty;
		public string LocalTmpPath=string.Empty;
		public string LocalUpdatePath=string.Empty;

		public int CurrentSystemIndex;
		public EUSC EuscInfo;
		public SystemInfos[] SystemInfos;
	}
}
