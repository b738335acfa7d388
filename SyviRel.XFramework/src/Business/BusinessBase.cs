/*
 * Empty base class for business objects that implements the member-less IBusiness interface.
 */
namespace SyviRel.XFramework.Business
{
    public class BusinessBase : IBusiness
    {
        public BusinessBase()
        {

        }
    }
}
