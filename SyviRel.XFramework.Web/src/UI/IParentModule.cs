/*
 * Contract for a module that keeps a parent id and loads child modules for an id.
 */
namespace SyviRel.XFramework.Web.UI
{
    public interface IParentModule
    {
        int ParentId { get; set; }

        void LoadChildModules(int id);
    }
}
