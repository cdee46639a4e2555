/*
 * Holds an ordered list of context menu item wrappers and exposes it through the interface, with
 * add, remove and predicate search. ExperimentNodeContextMenuItem derives from this class, so the
 * same list serves as a top-level menu and as an item's submenu.
 */
#region Using Directives

using torneTec.InterfaceDefinitions.PlatformManagement;

using System.Collections.Generic;
using System.Linq;

#endregion

namespace torneTec.PlatformAdapterObjects
{
    /// <summary>
    /// Wrapper class for context menu items
    /// </summary>
    internal class ExperimentNodeContextMenu:
        IExperimentNodeContextMenu
    {
        /// <summary>
        /// List of menu items
        /// </summary>
        protected List<ExperimentNodeContextMenuItem> MenuItemsInternal { get; } = new List<ExperimentNodeContextMenuItem>();


        #region IExperimentNodeContextMenu implementation

        /// <summary>
        /// All menu items for this menu
        /// </summary>
        public IEnumerable<IExperimentNodeContextMenuItem> MenuItems
        {
            // Cast gives a lazy view over the live list, so items added later appear in any later
            // enumeration.
            get { return this.MenuItemsInternal.Cast<IExperimentNodeContextMenuItem>(); }
        }

        public void AddMenuItem(ExperimentNodeContextMenuItem item)
        {
            // On a plain top-level menu the as-cast yields null, so its items get no parent;
            // duplicates are not checked.
            item.parentItem = this as ExperimentNodeContextMenuItem;
            this.MenuItemsInternal.Add(item);
        }

        public bool RemoveMenuItem(ExperimentNodeContextMenuItem item)
        {
            // Returns false when the item is absent; the removed item keeps its parentItem.
            return this.MenuItemsInternal.Remove(item);
        }

        public IEnumerable<ExperimentNodeContextMenuItem> FindMenuItems(System.Predicate<ExperimentNodeContextMenuItem> filter)
        {
            List<ExperimentNodeContextMenuItem> foundMenuItems = new List<ExperimentNodeContextMenuItem>();
            // A null filter gives an empty list, not all items; only direct items are searched,
            // not submenus.
            if(filter == null)
            {
                return foundMenuItems;
            }
            foreach (ExperimentNodeContextMenuItem item in this.MenuItemsInternal)
            {
                if(filter(item) == true)
                {
                    foundMenuItems.Add(item);
                }
            }

            return foundMenuItems;
        }

        #endregion
    }
}
