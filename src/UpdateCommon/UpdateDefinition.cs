namespace Renlera.QP.Update.UpdateCommon
{
	/// <summary>
	/// Objects shared by the update checks.
	/// </summary>
	public class UpdateDefinition
	{
		public static UpdateConfigItem config;
		public static ClientInfoXML newXML;//the server's version file
		public static ClientInfoXML oldXML;//the installed version file
	}
}
