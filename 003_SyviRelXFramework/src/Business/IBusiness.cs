using SyviRel.XFramework.Data;

namespace SyviRel.XFramework.Business
{
}
