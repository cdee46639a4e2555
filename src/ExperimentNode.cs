using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
 
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformManagement.Foundation.Utils;

namespace torneTec.PlatformAdapterObjects
{
    /// <summary>
    /// This class provides access on a node inside the experiment tree. 
    /// Each platform object may have its own experiment node. The experiment 
    /// nodes are arranged in tree structure in the platform manager.
    /// </summary>
    public class ExperimentNode : DisposableClass, IExperimentNode, INotifyPropertyChanged    {
        #region ContextMenuGetter
        /// <summary>
        /// Delegate for getting the context menu
        /// </summary>
        /// <param name="node">Node for which to get the context menu</param>
        /// <returns>Context menu of the given node</returns>
        public delegate IExperimentNodeContextMenu ContextMenuGetter(IExperimentNode node);
        
        #endregion ContextMenuGetter

        #region private variables
        /// <summary>
        /// This is null until a non-null getter is assigned; while it is null, Refresh changes no
        /// property values.
        /// </summary>
        private Func<IExperimentNode, string, object> propertyValueGetterFunctor;
        #endregion private variables

        #region Construction / Destruction
        /// <summary>
        /// Default constructor.
        /// </summary>
        public ExperimentNode()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// A child appears here at most once, because AddNode and AddNodes check Contains before
        /// adding.
        /// </summary>
        List<IExperimentNode> childNodes = new List<IExperimentNode>();
        /// <summary>
        /// Property names are case-sensitive keys, and the five built-in properties are added by
        /// the constructor.
        /// </summary>
        Dictionary<string,ExperimentNodeProperty> properties = new Dictionary<string,ExperimentNodeProperty>();

        /// <summary>
        /// Constructor with the node name
        /// </summary>
        /// <param name="name"></param>
        public ExperimentNode(string name)
        {
            // EnabledState is set before the properties dictionary is filled, so SetProperty finds
            // no entry, returns false and raises nothing; the enabled property below then gets its
            // initial value of true.
            EnabledState = true;

            // Every node starts with the id 0; this constructor does not make ids unique.
            this.UniqueID = 0;

            // The node name is stored as the initial value of the Name property; Name and the
            // other built-in properties always read from this dictionary.
            ExperimentNodeProperty nameProperty = new ExperimentNodeProperty("Name", name, TypeCode.String,
                propertyName1 => true );
            properties["Name"] = nameProperty;

            ExperimentNodeProperty displayProperty = new ExperimentNodeProperty("NodeDisplayText", string.Empty, TypeCode.String,
                propertyName1 => true);
            properties["NodeDisplayText"] = displayProperty;

            ExperimentNodeProperty iconProperty = new ExperimentNodeProperty("NodeIcon", 0, TypeCode.Int32,
                propertyName1 => true);
            properties["NodeIcon"] = iconProperty;

            ExperimentNodeProperty stateProperty = new ExperimentNodeProperty("StateIcon", 0, TypeCode.Int32,
                propertyName1 => true);
            properties["StateIcon"] = stateProperty;

            ExperimentNodeProperty enabledStateProperty = new ExperimentNodeProperty("EnabledState", true, TypeCode.Boolean,
                propertyName1 => true);
            properties["EnabledState"] = enabledStateProperty;
        }
        #endregion Construction / Destruction

        #region IExperimentNode

        /// <summary>
        /// Function providing the property values of the node
        /// </summary>
        public Func<IExperimentNode, string, object> PropertyValueGetterFunctor
        {
            get { return this.propertyValueGetterFunctor; }
            set
            {
                // Assigning null is ignored, so once a getter is set it cannot be cleared through
                // this property.
                if (value != null)
                {
                    this.propertyValueGetterFunctor = value;
                    // Setting a getter refreshes right away, so the node takes the getter's values
                    // at once.
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Adds a child node to this ExperimentNode instance.
        /// </summary>
        /// <param name="node">The node to add</param>
        public bool AddNode(ExperimentNode node)
        {
            bool addedNode = false;
            // A null node or one already present is ignored; the node is not removed from any
            // earlier parent first.
            if (node != null && !childNodes.Contains(node))
            {
                childNodes.Add(node);
                node.Parent = this;
                addedNode = true;
                // The event lists the one added node and no removed nodes or changed properties.
                OnNodeModified(new ExperimentNodeModifiedEventArgs(this, new ExperimentNode[] {}, new ExperimentNode[] {node}, new string[] {}));
            }
            return addedNode;
        }

        /// <summary>
        /// Adds a number of child nodes to this ExperimentNode instance.
        /// </summary>
        /// <param name="nodes">The nodes to add</param>
        public bool AddNodes(IEnumerable<ExperimentNode> nodes)
        {
            bool addedNode = false;
            if (nodes != null)
            {
                List<ExperimentNode> addedNodes = new List<ExperimentNode>();
                foreach (ExperimentNode node in nodes)
                {
                    // A null element in nodes is not filtered out here, and setting its Parent
                    // throws.
                    if (!childNodes.Contains(node))
                    {
                        childNodes.Add(node);
                        node.Parent = this;
                        addedNode = true;
                        addedNodes.Add(node);
                    }
                }
                // This event is raised even when no node was added, and then its added list is
                // empty.
                OnNodeModified(new ExperimentNodeModifiedEventArgs(this, new ExperimentNode[] { }, addedNodes, new string[] { }));
            }
            return addedNode;
        }
        
        /// <summary>
        /// Removes a node from the child nodes collection of this ExperimentNode instance.
        /// </summary>
        /// <param name="node">The node to remove</param>
        public bool RemoveNode(ExperimentNode node)
        {
            bool result = false;
            // Parent is cleared and the event raised only when the list reports a real removal.
            if (node != null && childNodes.Contains(node))
            {
                result = childNodes.Remove(node);
                if (result)
                {
                    node.Parent = null;
                    OnNodeModified(new ExperimentNodeModifiedEventArgs(this, new ExperimentNode[] {node}, new ExperimentNode[] {}, new string[] {}));
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the context menu object which can be used to show UI of a object defined by derivation.
        /// </summary>
        /// <returns>The node's context menu</returns>
        public ContextMenuGetter ContextMenuGetterFunctor { get; set; }

        /// <summary>
        /// Informs that this ExperimentNode instance or one of its children has been modified.
        /// </summary>
        /// <param name="args"></param>
        public void OnNodeModified(ExperimentNodeModifiedEventArgs args)
        {
            if (this.NodeModified != null)
            {
                this.NodeModified(this, args);
            }
        }
        #endregion
        #region IExperimentNode members
        /// <summary>
        /// Returns or sets the unique Id of the node.
        /// </summary>
        public int UniqueID { get; set; }
        
        /// <summary>
        /// Returns or sets a bool value which specifies whether the node is enabled or not.
        /// </summary>
        public bool EnabledState
        {
            get
            {
                // Convert.ToBoolean throws if the stored value cannot be converted to a boolean.
                return Convert.ToBoolean(this.properties["EnabledState"].Value);
            }
            set
            {
                this.SetProperty("EnabledState", value);
            }
        }

        /// <summary>
        /// Returns the node's context menu.
        /// </summary>
        public IExperimentNodeContextMenu ContextMenu
        {
            get 
            {
                if (ContextMenuGetterFunctor != null)
                {
                    // The getter is asked each time the property is read, so the menu can change
                    // with the node's state.
                    return ContextMenuGetterFunctor(this);
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the node's Parent node.
        /// </summary>
        public IExperimentNode Parent { get; set; }

        /// <summary>
        /// Returns the collection of node's children.
        /// </summary>
        public IEnumerable<IExperimentNode> Children
        { get
            {
                // The live list is returned, so callers see later adds and removes, and changing
                // it while iterating throws.
                return childNodes;
            }
        }

        /// <summary>
        /// Informs that this ExperimentNode instance or one of its children has been modified.
        /// </summary>
        public event EventHandler<ExperimentNodeModifiedEventArgs> NodeModified;

        /// <summary>
        /// Returns or sets the node's index of the icon, the icon references the 
        /// image list of the experiment tree.
        /// </summary>
        public int NodeIcon
        {
            get
            {
                return Convert.ToInt32(this.properties["NodeIcon"].Value);
            }
            set
            {
                this.SetProperty("NodeIcon", value);
            }
        }
       
        /// <summary>
        /// Returns or sets the node's display text
        /// </summary>
        public string NodeDisplayText
        {
            get
            {
                return Convert.ToString(this.properties["NodeDisplayText"].Value);
            }
            set
            {
                this.SetProperty("NodeDisplayText", value);
            }
        }

        /// <summary>
        /// Returns or sets the node's source object.
        /// </summary>
        public object     Source       { get; set; }

        /// <summary>
        /// Returns or sets node's typ
        /// </summary>
        public string     NodeType     { get; set; }

        /// <summary>
        /// Returns or sets the node's owner extension.
        /// </summary>
        public IPlatformObject OwnerExtension    { get; set; }

        /// <summary>
        /// Returns or sets the icon which is connected to the node's
        /// state which is displayed in the second icon column of the 
        /// experiment tree. The index references the image list of the
        /// experiment tree.
        /// </summary>
        public int StateIcon
        {
            get
            {
                return Convert.ToInt32(this.properties["StateIcon"].Value);
            }
            set
            {
                this.SetProperty("StateIcon", value);
            }
        }

        /// <summary>
        /// Returns or sets the node's object name
        /// </summary>
        public string Name
        {
            get
            {
                return Convert.ToString(this.properties["Name"].Value);
            }
            set
            {
                this.SetProperty("Name", value);
            }
        }

        /// <summary>
        /// Refreshes the node by obtaining and applying key properties from a PropertyValueGetterFunctor
        /// </summary>
        public void Refresh()
        {
            List<string> modifiedProperties = new List<string>();

            if (this.PropertyValueGetterFunctor != null)
            {
                // This handler is attached only while one property is being set, so it records
                // only changes caused by this refresh.
                PropertyChangedEventHandler changeHandler = (sender, e) =>
                {
                    // keep track of changed properties 
                    modifiedProperties.Add(e.PropertyName);
                    this.OnPropertyChanged(e.PropertyName);
                };

                foreach (string propertyName in properties.Keys)
                {
                    ExperimentNodeProperty property = properties[propertyName];
                    // A null value from the getter leaves the property as it is; non-null values
                    // are passed to SetValue.
                    object value = this.PropertyValueGetterFunctor(this, propertyName);
                    if (value != null)
                    {
                        property.PropertyChanged += changeHandler;
                        property.SetValue(value);
                        // The handler is detached right after each SetValue, so later changes are
                        // not recorded as part of this refresh.
                        property.PropertyChanged -= changeHandler;
                    }
                }
            }

            // NodeModified is always raised, even when nothing changed or no getter is set; then
            // the property list is empty.
            OnNodeModified(new ExperimentNodeModifiedEventArgs(this, new ExperimentNode[] { }, new ExperimentNode[] { }, modifiedProperties));
        }

        /// <summary>
        /// Returns an object describing a property of the experiment node
        /// </summary>
        /// <param name="name">Name of the property to return</param>
        public IExperimentNodeProperty GetProperty(string name)
        {
            ExperimentNodeProperty result = null;

            // Null or empty names return null instead of throwing.
            if (!string.IsNullOrEmpty(name))
            {
                properties.TryGetValue(name, out result);
            }

            return result;
        }

        /// <summary>
        /// Returns a collection of objects describing the properties of the experiment node
        /// </summary>
        public IEnumerable<IExperimentNodeProperty> Properties
        {
            // The live values collection is returned, so properties added or removed later show up
            // in it.
            get { return properties.Values; }
        }

        /// <summary>
        /// Modifies a property value of the experiment node
        /// </summary>
        /// <param name="name">property name</param>
        /// <param name="value">new value of the property</param>
        public bool SetProperty(string name, object value)
        {
            bool result = false;
            // A null value is always rejected, so a property cannot be cleared through this
            // method.
            if (!string.IsNullOrEmpty(name) && value != null)
            {
                ExperimentNodeProperty property;
                result = this.properties.TryGetValue(name, out property);
                if (result)
                {
                    try
                    {
                        // The handler is attached only for this one call, so PropertyChanged is
                        // raised only for changes made through SetProperty or Refresh.
                        property.PropertyChanged += this.property_PropertyChanged;
                        result = property.SetValue(value);
                        if (result)
                        {
                            // NodeModified is raised only when SetValue reports a change.
                            this.OnNodeModified(new ExperimentNodeModifiedEventArgs(this, new IExperimentNode[] { }, new IExperimentNode[] { }, new[] { name }));
                        }
                    }
                    finally
                    {
                        // The finally block detaches the handler even if SetValue throws, so no
                        // handler is left attached.
                        property.PropertyChanged -= this.property_PropertyChanged;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// called if a property value has been changed
        /// </summary>
        void property_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.OnPropertyChanged(e.PropertyName);
        }

        /// <summary>
        /// adds a property to the collection of properties
        /// </summary>
        public void AddProperty(ExperimentNodeProperty property)
        {
            // An existing property is never replaced; a property with a duplicate or empty name is
            // ignored without any error.
            if (property != null && !string.IsNullOrEmpty(property.Name) && !properties.Keys.Contains(property.Name))
            {
                properties[property.Name] = property;
                this.OnPropertyChanged(property.Name);

                this.OnNodeModified(new ExperimentNodeModifiedEventArgs(this, new IExperimentNode[] { }, new IExperimentNode[] { }, new[] { property.Name }));
            }
        }

        /// <summary>
        /// removes a property from the collection of properties
        /// </summary>
        public void RemoveProperty(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                // No event is raised on removal, and removing a built-in property makes its typed
                // accessor throw KeyNotFoundException.
                properties.Remove(name);
            }
        }
        #endregion IExperimentNode members

        #region DisposableClass
        /// <summary>
        /// disposes the instance
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Children are disposed before the lists are cleared.
            Parent = null;

            foreach (IDisposable childNode in childNodes)
            {
                childNode.Dispose();
            }
            childNodes.Clear();

            // The getter is dropped so that a later Refresh can no longer call it.
            this.propertyValueGetterFunctor = null;

            // Each property is disposed before the dictionary is cleared, so the disposed
            // properties cannot be reached through this node afterwards.
            foreach (var propertyName in properties.Keys)
            {
                properties[propertyName].Dispose();
            }
            properties.Clear();
            
            base.Dispose(disposing);
        }
        #endregion DisposableClass

        #region INotifyPropertyChanged
        /// <summary>
        /// Informs, that a property value has been changed
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                // Events are raised on the caller's thread; this method does not switch threads.
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// This event is fired, if a property value has been changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
}
