/*
 * Decides whether a subsystem handled by the EUS update center needs upgrading by comparing the
 * version in a ClientInfo.xml downloaded from the update server with the one in the local update
 * directory. All paths start from the QPUpdate_Home environment variable. The subsystem's
 * configuration entry is loaded from config/config.xml on first use and then cached. Loading it,
 * downloading the server file and reading the local file each store their result in
 * UpdateDefinition's static fields, so later update steps can reuse them.
 */
using System;
using System.IO;

using Renlera.QP.Update.UpdateCommon;
using Renlera.QP.Update.UpdateTransfer;

namespace Renlera.QP.Update.CheckVersion
{
    /// <summary>
    /// 使用EUS升级的应用版本类
    /// </summary>
    public class EUSVersion : IVersion
    {
        // 升级配置文件目录
        private string eusConfigPath = null;
        // 要升级的子系统名称
        private string majorSysName = null;
        // 升级对象配置信息
        private UpdateConfigItem config = null;

        /// <summary>
        /// Builds the configuration path from QPUpdate_Home with backslashes turned into slashes,
        /// so "C:\QP" gives "C:/QP/config/config.xml"; the configuration itself is not read here.
        /// </summary>
        public EUSVersion(string name)
        {
            majorSysName = name;
            eusConfigPath = Environment.GetEnvironmentVariable("QPUpdate_Home");
            eusConfigPath = eusConfigPath.Replace("\\","/");
            if ( !eusConfigPath.EndsWith("/") ) eusConfigPath += "/";
            eusConfigPath += "config/config.xml";
            config = null;
        }
        /// <summary>
        /// 检查是否需要升级，返回true时需要升级，返回false时不需要升级
        /// </summary>
        /// <returns>bool</returns>
        public bool IsNeedUpdate()
        {
            bool needUpdate = false;

            // 1、当升级的配置文件没有时，说明该系统未采用该升级中心进行升级
            if (!File.Exists(eusConfigPath)) return true;

            string latestVer = null;
            string curVer = null;
            latestVer = this.GetMajorSysLatestVersion();
            curVer = this.GetMajorSysCurVersion();
            if (curVer.CompareTo("1.0.0.0") == 0) return true;

            if (new Version(latestVer).CompareTo(new Version(curVer)) > 0) needUpdate = true;
            else if (new Version(latestVer).CompareTo(new Version(curVer)) == 0) needUpdate = false;
            
            return needUpdate;
        }
        /// <summary>
        /// 获取自动升级系统程序所在的本地目录，从环境变量中获取
        /// </summary>
        /// <returns>string 返回值：自动升级系统目录，如：C://QuicPass/EUS.exe</returns>
        public string GetEUSPath()
        {
            string eusPath = Environment.GetEnvironmentVariable("QPUpdate_Home");
            eusPath = eusPath.Replace("\\", "/");
            if (!eusPath.EndsWith("/")) eusPath += "/";
            eusPath += "EUS.exe";
            return eusPath;
        }

        /// <summary>
        /// 获取子系统的最新版本
        /// </summary>
        /// <returns>子系统的最新版本</returns>
        protected string GetMajorSysLatestVersion()
        {
            // 1、首先获取升级对象配置信息
            if (config == null)
            {
                config = UpdateConfigManager.GetUpdateConfigItem(eusConfigPath, majorSysName);
                UpdateDefinition.config = config;
            }

            // 2、构造从服务端下载版本文件的请求参数
            string pgm = config.WebURL + "/download.aspx";
            string param = "";
            string xmlFile = "";
            // A non-empty CusCode selects the customer request, e.g. MajorSysName "Foo" with
            // CusCode "C01" gives
            // "OpType=2&FileName=Foo.ClientInfo.xml&MajorSysName=Foo&CusCode=C01"; an empty one
            // gives the same request with OpType=1 and no CusCode.
            if (config.CusCode.Length != 0)
            {
                // 2.1 个性化系统请求参数
                param = "OpType=2&FileName=";
                xmlFile = config.MajorSysName + ".ClientInfo.xml";
                param += xmlFile;
                param += "&MajorSysName=" + UpdateDefinition.config.MajorSysName;
                param += "&CusCode=" + UpdateDefinition.config.CusCode;
            }
            else
            {
                // 2.2 通用系统请求参数
                param = "OpType=1&FileName=";
                xmlFile = config.MajorSysName + ".ClientInfo.xml";
                param += xmlFile;
                param += "&MajorSysName=" + UpdateDefinition.config.MajorSysName;
            }

            // 2.3 服务端上的版本文件存放到本地目录，以便于服务端上的版本文件和本地保存的版本文件进行对比
            string msg = string.Empty;
            string saveTo = string.Empty;
            int iRet = 0;
            // The temporary path is built by plain concatenation, so LocalTmpPath is expected to
            // end with a separator.
            saveTo = config.LocalTmpPath + config.MajorSysName + ".ClientInfo.xml";
            iRet = HttpTransferFile.DownloadFile(pgm, param, saveTo, ref msg);
            // Only a negative return from the download counts as failure; otherwise the saved file
            // is parsed and kept in UpdateDefinition.newXML.
            if (iRet < 0) throw new Exception("获取下载服务器上版本文件(" + config.MajorSysName + ".ClientInfo.xml)失败！下载函数返回值:" + iRet);
            UpdateDefinition.newXML = new ClientInfoXML(saveTo);
            return UpdateDefinition.newXML.MajorSysVersion;
        }

        // 获取当前系统的版本
        public string GetMajorSysCurVersion()
        {
            if (config == null)
            {
                config = UpdateConfigManager.GetUpdateConfigItem(eusConfigPath, majorSysName);
                UpdateDefinition.config = config;
            }

            string tmpPath = config.LocalUpdatePath;
            tmpPath = tmpPath.Replace("\\", "/");
            if (!tmpPath.EndsWith("/")) tmpPath += "/";
            tmpPath = tmpPath + config.MajorSysName + ".ClientInfo.xml"; 

            if (!File.Exists(tmpPath))
            {
                UpdateDefinition.oldXML = null;
                return "1.0.0.0";
            }
            else
            {
                UpdateDefinition.oldXML = new UpdateCommon.ClientInfoXML(tmpPath);
                return UpdateDefinition.oldXML.MajorSysVersion;
            }
        }

        #region IVersion 成员
        /// <summary>
        /// 检测用户当前的版本是否可用,该版本是否被废弃，不建议使用
        /// </summary>
        /// <returns></returns>
        public bool IsForceUpdate()
        {
            return false;
        }

        #endregion
    }
}
