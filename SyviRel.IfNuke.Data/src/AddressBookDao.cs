/*
 * Declares a public data access class that has no members.
 */
using SyviRel.IfNuke.BusinessEntities;
using SyviRel.XFramework.Data;

namespace SyviRel.IfNuke.Data
{
    public class AddressBookDao
    {
    }
}
