/*
 * Empty data-access base class that implements IDao with only a parameterless constructor.
 */
namespace SyviRel.XFramework.Data
{
    public class DaoBase : IDao
    {
        public DaoBase()
        {

        }
    }
}
