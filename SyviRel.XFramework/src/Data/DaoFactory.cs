/*
 * Declares the DaoFactory class, which has no members.
 */
namespace SyviRel.XFramework.Data
{
    public class DaoFactory
    {
    }
}
