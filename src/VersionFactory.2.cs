/*
 * Chooses how update checks are made: the EUS update center when QPUpdate_Home is set, otherwise
 * the SOAP client. The parameterless NewInstance also picks the subsystem to check from
 * config/config.xml and returns null when that file is absent, whereas the named overload only
 * tests the environment variable.
 */
using System;
using System.Xml;
using System.IO;

namespace Renlera.QP.Update.CheckVersion
{
    public class VersionFactory
    {
        private string majorSysName = string.Empty;
        /// <summary>
        /// The private constructor leaves only the static factory methods usable.
        /// </summary>
        private VersionFactory()
        {
        }

        /// <summary>
        /// 创建一个版本对象，根据是否是面向对象升级来选择合适的版本对象
        /// </summary>
        /// <returns></returns>
        public static IVersion NewInstance()
        {
            string path = null;
            path = Environment.GetEnvironmentVariable("QPUpdate_Home");

            string majorSysName = string.Empty;
            IVersion ver = null;
            if ( path != null ) 
            {
                // 使用新版本的升级中心进行升级
                path = path.Replace("\\", "/");
                if (!path.EndsWith("/")) path += "/";
                string configPath = path + "config/config.xml";

                // 当升级的配置文件没有时，说明该系统未采用该升级中心进行升级
                if (!File.Exists(configPath)) return null;

                // The subsystem count picks the name: none leaves it empty, one takes the first
                // attribute of the first MajorSys element, and several take the object that was
                // updated last time.
                int n = UpdateCommon.UpdateConfigManager.GetMajorSysCount(configPath);
                if (n == 0) // 采用升级方式，但没有升级对象配置信息，返回空版本对象
                { }
                else if (n == 1) // 采用升级方式，但只一个升级对象配置信息，返回针对此项升级方式的版本对象
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(configPath);
                    XmlNodeList nodes = doc.GetElementsByTagName("MajorSys");
                    majorSysName = nodes.Item(0).Attributes.Item(0).InnerText;
                }
                else if (n > 1)  // 采用多项升级方式，当用户未指定升级对象时，使用最后一次升级对象进行验证，可能连接服务器会比较慢
                {
                    majorSysName = UpdateCommon.UpdateConfigManager.GetLastTimeUpdateObjectName(configPath);
                }
                ver = new EUSVersion(majorSysName);
            }
            else  ver = new SoapUpdateVersion(); // 使用Soap进行升级，有客户端直接连接Soap服务端进行验证是否需要升级

            return ver;
        }

        public static IVersion NewInstance( string majorSysName )
        {
            IVersion ver = null;
            // The configuration file is not checked here; EUSVersion.IsNeedUpdate then reports
            // true when it is missing.
            if ( !IsOldEUSVersion() ) ver = new EUSVersion( majorSysName );
            else ver = new SoapUpdateVersion();

            return ver;
        }

        private static bool IsOldEUSVersion()
        {
            string path = null;
            path = Environment.GetEnvironmentVariable("QPUpdate_Home");
            if ( path == null ) return true;
            return false;
        }
    }
}
