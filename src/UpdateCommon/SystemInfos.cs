namespace Renlera.QP.Update.UpdateCommon
{
	/// <summary>
	/// A system's own information file, SystemInfos.xml in its install folder.
	/// </summary>
	public class SystemInfos
	{
		public string SystemName;
		public SystemBaseInfo BaseInfo=new SystemBaseInfo();
		public SystemUpdateInfo UpdateInfo=new SystemUpdateInfo();
		public SystemOptionalInfo OptionalInfo=new SystemOptionalInfo();
	}

	public class SystemBaseInfo
	{
		public string InstallPath;
	}

	public class SystemUpdateInfo
	{
		public string DownloadURL;
	}

	public class SystemOptionalInfo
	{
		public string CusCode=string.Empty;
	}
}
