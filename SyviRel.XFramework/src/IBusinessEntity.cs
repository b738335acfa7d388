namespace SyviRel.XFramework
{
    /// <summary>
    /// 业务实体接口
    /// </summary>
    public interface IBusinessEntity
    {
    }
}
