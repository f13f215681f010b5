// A client's update check through the library: the installed version, whether an update is
// needed, and the updater to start.
using System;
using Renlera.QP.Update.CheckVersion;

namespace Renlera.QP.Update.Example
{
	class Program
	{
		static int Main()
		{
			try
			{
				IVersion version=VersionFactory.NewInstance();
				if(version==null)
				{
					Console.WriteLine("No update config was found under QPUpdate_Home.");
					return 0;
				}
				Console.WriteLine("Installed version: "+version.GetMajorSysCurVersion());
				Console.WriteLine("Needs update: "+version.IsNeedUpdate());
				Console.WriteLine("Updater: "+version.GetEUSPath());
				return 0;
			}
			catch(Exception ex)
			{
				Console.WriteLine("Update check failed: "+ex.Message);
				return 1;
			}
		}
	}
}
