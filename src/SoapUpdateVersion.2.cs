/*
 * Decides whether the QuickPass client needs a SOAP-based update by comparing a version stored in
 * the local machine registry with the highest version listed in an XML file on the update server.
 * The registry key Software\Renlera\QuickPass supplies both the installed version, under Update,
 * and the server address, under Common. IsNeedUpdate reads the installed version first and
 * contacts the server only when a real version was found. The updater path it reports is fixed.
 */
using System;
using System.Data;
using System.Net;
using System.IO;
using System.Xml;

using Microsoft.Win32;

namespace Renlera.QP.Update.CheckVersion
{
    /// <summary>
    /// 使用Soap升级的应用版本类 
    /// </summary>
    public class SoapUpdateVersion : IVersion
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public SoapUpdateVersion()
        {
        }
        /// <summary>
        /// 检查是否需要升级，返回true时需要升级，返回false时不需要升级
        /// </summary>
        /// <returns>bool</returns>
        public bool IsNeedUpdate()
        {
            bool needUpdate;
            string curVer = string.Empty;
            string lastVer = string.Empty;

            // 获取当前版本
            curVer = GetMajorSysCurVersion();
            if (curVer.CompareTo("1.0.0.0") == 0) return true;

            // 获取最新版本
            lastVer = GetMajorSysLastedVersion();

            // 比较二者大小
            if (new Version(curVer).CompareTo(new Version(lastVer)) < 0) needUpdate = true;
            else needUpdate = false;
            return needUpdate;
        }

        /// <summary>
        /// 获取SOAP自动升级主程序的路径
        /// 由于升级程序自身的问题,就是C:\QuickPass\SoapUpdate.exe
        /// </summary>
        /// <returns></returns>
        public string GetEUSPath()
        {
            return "c:/QuickPass/SoapUpdate.exe";
        }

        /// <summary>
        /// 获取当前版本
        /// </summary>
        /// <returns>当前版本</returns>
        public string GetMajorSysCurVersion()
        {
            string ret = string.Empty;
            // 获取返回值
            RegistryKey localMachine = Registry.LocalMachine;
            RegistryKey software = localMachine.OpenSubKey("Software");
            RegistryKey renlera = software?.OpenSubKey("Renlera");
            RegistryKey client = renlera?.OpenSubKey("QuickPass");
            RegistryKey common = client?.OpenSubKey("Common");
            RegistryKey update = client?.OpenSubKey("Update");

            try
            {
                ret = update.GetValue("curVersion").ToString();
            }
            catch
            {
                ret = "1.0.0.0";
            }
            return ret;
        }

        /// <summary>
        /// 获取远程服务器上当前版本
        /// </summary>
        /// <returns>最新版本</returns>
        protected string GetMajorSysLastedVersion()
        {
            string ret = string.Empty;
            // 获取远程服务器端的最新版本
            RegistryKey localMachine = Registry.LocalMachine;
            RegistryKey software = localMachine.OpenSubKey("Software");
            RegistryKey renlera = software.OpenSubKey("Renlera");
            RegistryKey client = renlera.OpenSubKey("QuickPass");
            RegistryKey common = client.OpenSubKey("Common");
            string uRL = common.GetValue("RenleraServer").ToString();
            if (!uRL.EndsWith("/")) uRL += "/";
            uRL = uRL.Substring(0, uRL.IndexOf("/", uRL.IndexOf("/", uRL.IndexOf("/") + 1) + 1)) + "/Update/fileinfo.xml";

            // 从服务端获取更新列表信息
            WebRequest req = WebRequest.Create(uRL);
            Stream resStream = req.GetResponse().GetResponseStream();
            DataSet ds = new DataSet();
            XmlReaderSettings settings = new XmlReaderSettings();
            // A document that carries a DTD makes reading throw, and no external resources are
            // resolved.
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            using (XmlReader reader = XmlReader.Create(resStream, settings))
            {
                // With XmlReadMode.Auto the tables are inferred from the document; the loop below
                // reads the Version column of the first one.
                ds.ReadXml(reader, XmlReadMode.Auto);
            }
            resStream.Close();

            // 获取最新版本
            DataTable versionTable = ds.Tables[0];
            // The maximum "Version" of the first table is chosen by version number. If the
            // table has no rows, an empty string is returned.
            for (int i = versionTable.Rows.Count - 1; i >= 0; i--)
                if (ret.Length == 0 || new Version(versionTable.Rows[i]["Version"].ToString()).CompareTo(new Version(ret)) > 0)
                    ret = versionTable.Rows[i]["Version"].ToString();

            return ret;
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
