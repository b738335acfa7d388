/*
 * Declares the OracleDataProvider class, which has no members.
 */
namespace SyviRel.XFramework.Data
{
    public class OracleDataProvider
    {
    }
}
