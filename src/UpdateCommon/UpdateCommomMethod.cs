using System;
using System.IO;

namespace Renlera.QP.Update.UpdateCommon
{
	public class UpdateCommomMethod
	{
		/// <summary>
		/// True when the new config, config\EUSCInfo.xml, is under QPUpdate_Home.
		/// </summary>
		public static bool IsNewFormatConfig()
		{
			string home=Environment.GetEnvironmentVariable("QPUpdate_Home");
			if(home==null)
				return false;
			if(!home.EndsWith(@"\"))
				home+=@"\";
			return File.Exists(home+@"config\EUSCInfo.xml");
		}
	}
}
