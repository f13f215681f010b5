using System;


namespace Renlera.QP.Update.CheckVersion
{ 
	[Obsolete("检查版本库已经更新，请使用VersionFactory类获取版本对象!!")]
	public class CheckVersionManager
	{
		public CheckVersionManager()
		{}

		/// <summary>
		/// Returns {needs update, updater path}. When the factory yields no version object, an
		/// update is always reported.
		/// </summary>
		public object[] IsNeedUpdating()
		{
			object[] bRet=null;
			IVersion version=null;
			version=VersionFactory.NewInstance();
			if(version == null)
			{
				// Set here, since the factory returns SoapUpdateVersion whenever QPUpdate_Home is
				// unset.
				string path=Environment.GetEnvironmentVariable("QPUpdate_Home");
				if(!path.EndsWith(@"\"))
					path+=@"\";
				path+="EUS.exe";
				object[] bRet1 = {true, path};
				bRet=bRet1;
				return bRet;
			}
			else
			{
				bool isUpdated=version.IsNeedUpdate();
				string EUSPath=version.GetEUSPath();

				object[] bRet2 = {isUpdated, EUSPath};
				bRet=bRet2;
				return bRet;
			}
		}
	}
}
