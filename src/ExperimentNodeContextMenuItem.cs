#region Using Directives

using torneTec.InterfaceDefinitions.PlatformManagement;
using System;
using System.Collections.Generic;

#endregion

namespace torneTec.PlatformAdapterObjects
{
    /// <summary>
    /// Wrapper class for context menu items
    /// </summary>
    internal sealed class ExperimentNodeContextMenuItem:
        ExperimentNodeContextMenu,
        IExperimentNodeContextMenuItem
    {
        #region Public Properties

        /// <summary>
        /// Property: DisplayTextGetter
        /// </summary>
        public Func<string> DisplayTextGetterFunctor { get; set; }
        /// <summary>
        /// Property: ImageGetter
        /// </summary>
        public Func<int> ImageGetterFunctor { get; set; }

        /// <summary>
        /// Property: EnabledGetter
        /// </summary>
        public Func<bool> EnabledGetterFunctor { get; set; }

        /// <summary>
        /// Property: VisibleGetter
        /// </summary>
        public Func<bool> VisibleGetterFunctor { get; set; }

        /// <summary>
        /// Function invocation functor
        /// </summary>
        public Func<int, object> InvokeHandler { get; set; }

        #endregion
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="commandID">Command ID</param>
        /// <param name="parent">Parent item</param>
        public ExperimentNodeContextMenuItem(int commandID, ExperimentNodeContextMenuItem parent)
        {
            this.commandID = commandID;
            // Adding the item to a menu sets the parent again: the item it is added to, or null
            // for a top-level menu.
            this.parentItem = parent;
        }
        #endregion
        #region IExperimentNodeContextMenuItem implementation

        /// <summary>
        /// Parent item
        /// </summary>
        public IExperimentNodeContextMenuItem ParentItem 
        {
            get { return this.parentItem; }
        }

        /// <summary>
        /// Enumerates all the sub items of this menu item
        /// </summary>
        public IEnumerable<IExperimentNodeContextMenuItem> SubItems
        {
            get { return this.MenuItemsInternal; }
        }

        /// <summary>
        /// Displayname
        /// </summary>
        public string DisplayText
        {
            get
            {
                if (this.DisplayTextGetterFunctor != null)
                    return this.DisplayTextGetterFunctor();
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Command ID
        /// </summary>
        public int CommandID { get { return this.commandID; } }

        /// <summary>
        /// Image index
        /// </summary>
        public int Image
        {
            get
            {
                if (this.ImageGetterFunctor != null)
                    return this.ImageGetterFunctor();
                else
                    return default(int);
            }
        }

        /// <summary>
        /// Enabled
        /// </summary>
        public bool Enabled
        {
            get
            {
                if (this.EnabledGetterFunctor != null)
                    return this.EnabledGetterFunctor();
                else
                    return default(bool);
            }
        }

        /// <summary>
        /// Visibility
        /// </summary>
        public bool Visible
        {
            get
            {
                if (this.VisibleGetterFunctor != null)
                    return this.VisibleGetterFunctor();
                else
                    return default(bool);
            }
        }

        /// <summary>
        /// <see cref="IExperimentNodeContextMenuItem.Invoke"/>
        /// </summary>
        public void Invoke()
        {
            if (this.InvokeHandler != null)
                this.InvokeHandler(this.commandID);
        }
        #endregion
        #region Member Variables

        private int commandID;

        internal ExperimentNodeContextMenuItem parentItem;
        #endregion
    }
}
