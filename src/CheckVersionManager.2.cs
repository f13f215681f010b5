/*
 * Wraps the version check in a two-element object array. It asks VersionFactory for an IVersion
 * and returns whether an update is needed, with the bool at index 0, together with the full path
 * of the updater to launch, as a string at index 1.
 */
using System;

namespace Renlera.QP.Update.CheckVersion
{
    [Obsolete("检查版本库已经更新，请使用VersionFactory类获取版本对象!!")]
    public class CheckVersionManager : object // 内含检查当前版本是否过期的方法
    {
        // 构造函数
        public CheckVersionManager()
        {
        }
        // 检查升级。
        // 该方法返回下面的值：
        // 返回值[0] : true==需要升级，false==不需要升级
        // 返回值[1] : 升级所需的文件的完整路径。
        public Object[] IsNeedUpdating()
        {
            object[] ret = null;
            IVersion ver = null;

            ver = VersionFactory.NewInstance();
            
            if ( ver == null )  // 由于自动升级版本库(EUS)没有提供接口,所以这里做特殊处理
            {
                // When the factory returns no object, an update is still reported as needed and
                // the path points at EUS.exe under QPUpdate_Home, so "C:\QP" becomes
                // "C:/QP/EUS.exe".
                string eusPath = System.Environment.GetEnvironmentVariable("QPUpdate_Home");
                eusPath = eusPath.Replace("\\", "/");
                if (!eusPath.EndsWith("/")) eusPath += "/";
                eusPath += "EUS.exe";
                ret = new object[2] { true, eusPath };
            }
            else
            {
                bool isNeedUpgrade = ver.IsNeedUpdate();
                string tmpPath = ver.GetEUSPath();
                ret = new object[]{ isNeedUpgrade,tmpPath };
            }

            return ret;
        }

    }
}
