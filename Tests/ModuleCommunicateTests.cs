/*
 * Checks that ModuleCommunicate passes a parent's ParentId to a child registered after that
 * parent, and leaves alone a child registered before any parent. The nested modules only record
 * the call.
 */
using System.Web.UI;
using SyviRel.IfNuke.Business;
using SyviRel.XFramework.Web.UI;
using Xunit;

namespace SyviRel.Tests
{
    public class ModuleCommunicateTests
    {
        private class ParentModule : Control, IParentModule
        {
            public int ParentId { get; set; }

            public void LoadChildModules(int id)
            {
            }
        }

        private class ChildModule : Control, IChildModule
        {
            /// <summary>
            /// -1 means LoadMeToParent was never called, so the orphan's check can tell that no
            /// call was made.
            /// </summary>
            public int LoadedParentId = -1;

            public void LoadMeToParent(int parentId)
            {
                LoadedParentId = parentId;
            }
        }

        [Fact]
        public void TiesAChildToTheParentBeforeIt()
        {
            ModuleCommunicate communicate = new ModuleCommunicate();
            ChildModule orphan = new ChildModule();
            ChildModule child = new ChildModule();

            communicate.LoadCommunicator(orphan);
            communicate.LoadCommunicator(new ParentModule { ParentId = 42 });
            communicate.LoadCommunicator(child);

            Assert.Equal(-1, orphan.LoadedParentId);
            Assert.Equal(42, child.LoadedParentId);
        }
    }
}
