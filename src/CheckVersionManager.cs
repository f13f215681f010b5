/*
 * Turns the factory's version object into a two-element array of an update flag and an updater
 * path. When the factory returns null, an update is forced and the path is EUS.exe under
 * QPUpdate_Home.
 */
using System;


namespace Renlera.QP.Update.CheckVersion
{ 
	[Obsolete("检查版本库已经更新，请使用VersionFactory类获取版本对象!!")]
	public class CheckVersionManager
	{
		public CheckVersionManager()
		{}

		public object[] IsNeedUpdating()
		{
			IVersion version=VersionFactory.NewInstance();
			if(version == null)
			{
				// QPUpdate_Home is set here: the factory returns SoapUpdateVersion whenever it is
				// unset.
				string path=Environment.GetEnvironmentVariable("QPUpdate_Home");
				if(!path.EndsWith(@"\"))
					path+=@"\";
				path+="EUS.exe";
				// Callers read the array by position: element 0 is the boolean flag and element 1
				// is the executable path.
				return new object[]{true, path};
			}
			else
			{
				bool needUpdate=version.IsNeedUpdate();
				string EUSPath=version.GetEUSPath();

				return new object[]{needUpdate, EUSPath};
			}
		}
	}
}
