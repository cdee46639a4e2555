// Stand-in for the host's project navigator (torneTec.ProjectExperimentInternalLib5): the items of the project tree.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace torneTec.ProjectExperimentInternalLib5
{
    /// <summary>An item of the project navigator, with the information it keeps for restoring.</summary>
    public interface IDSNavigatorItem7
    {
        string Name { get; }
        string DisplayName { get; }
        int Type { get; set; }
        object GetRestoreInfo(string key);
        /// <summary>The child items of the filter item's type.</summary>
        IDSNavigatorItems GetItems(IDSNavigatorItem7 filterItem, int depth, int flags);
    }

    public interface IDSNavigatorItems : IEnumerable
    {
        int Count { get; }
    }

    [Guid("3D9E1A75-8C40-4F6B-A2D1-0E5C7B9F4A21")]
    public interface IDSProjectManager
    {
        object GetActiveProject();
        object NewItem();
    }

    public class NavigatorItem : IDSNavigatorItem7
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public int Type { get; set; }
        public Dictionary<string, object> RestoreInfo { get; } = new Dictionary<string, object>();
        public List<NavigatorItem> Children { get; } = new List<NavigatorItem>();

        public object GetRestoreInfo(string key) => RestoreInfo.TryGetValue(key, out object value) ? value : null;

        public IDSNavigatorItems GetItems(IDSNavigatorItem7 filterItem, int depth, int flags)
        {
            // In this stub, depth and flags are ignored and only direct children are searched. A
            // null filter returns all children; otherwise only children whose Type equals the
            // filter's Type are returned.
            return new NavigatorItems(Children.Where(c => filterItem == null || c.Type == filterItem.Type).ToList());
        }
    }

    public class NavigatorItems : IDSNavigatorItems
    {
        private readonly List<NavigatorItem> items;

        public NavigatorItems(List<NavigatorItem> items)
        {
            this.items = items;
        }

        public int Count => items.Count;

        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }
}
