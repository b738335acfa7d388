/*
 * Empty base class that implements IBusinessEntity and has only a parameterless constructor.
 */
namespace SyviRel.XFramework
{
    public class BusinessEntityBase : IBusinessEntity
    {
        public BusinessEntityBase()
        {

        }
    }
}
