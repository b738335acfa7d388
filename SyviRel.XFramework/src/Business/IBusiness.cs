using SyviRel.XFramework.Data;

namespace SyviRel.XFramework.Business
{
    /// <summary>
    /// 业务对象接口
    /// </summary>
    public interface IBusiness
    {
    }
}
