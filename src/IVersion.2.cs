namespace Renlera.QP.Update.CheckVersion
{
    /// <summary>
    /// 应用版本接口，该接口用于检查应用版本是否需要升级
    /// </summary>
    public interface IVersion // 若需要扩展检查版本的方式,只需新加一个类实现IVersion,然后利用工厂获取对象
    {
        /// <summary>
        /// 检查应用是否需要升级。
        /// 返回值ture=需要升级；false=不需要升级。
        /// </summary>
        /// <returns></returns>
        bool IsNeedUpdate();

        /// <summary>
        /// 当应用需要升级的时候，用此方法获取需要进行升级的程序的完整路径。
        /// </summary>
        /// <returns></returns>
        string GetEUSPath();

        /// <summary>
        /// 获取当前应用版本开供显示使用或用来比较。
        /// </summary>
        /// <returns></returns>
        string GetMajorSysCurVersion();

        /// <summary>
        /// 检测用户当前的版本是否可用,该版本是否被废弃，不建议使用
        /// </summary>
        /// <returns></returns>
        bool IsForceUpdate();

    }
}
