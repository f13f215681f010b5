/*
 * Contract shared by EUSVersion and SoapUpdateVersion, which VersionFactory chooses between.
 */
namespace Renlera.QP.Update.CheckVersion
{
	/// <summary>
	/// 版本接口类
	/// </summary>
	public interface IVersion
	{
		bool IsNeedUpdate();

		string GetEUSPath();

		string GetMajorSysCurVersion();

		bool IsForceUpdate();
	}
}
