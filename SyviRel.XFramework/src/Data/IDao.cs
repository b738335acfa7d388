namespace SyviRel.XFramework.Data
{
    /// <summary>
    /// 数据访问对象接口
    /// </summary>
    public interface IDao
    {
    }
}
