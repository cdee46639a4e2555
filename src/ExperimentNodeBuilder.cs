/*
 * Builds a tree of experiment nodes for an extension object: a root node for the extension itself,
 * plus one child node per entry in its Platforms collection when the extension is a multiprocessor
 * platform. Each node gets lambdas that compute display properties and context menus when asked,
 * so they reflect current state at query time rather than at build time. Context menus merge the
 * assigned platform's "ProcessorBoard" menu with this builder's "Platform" menu, and items are
 * greyed out while calibration or measurement runs. The constructor subscribes to add and remove
 * events so the tree follows collection changes, and Dispose unsubscribes.
 */
#region Using Directives

using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces;
using torneTec.PlatformManagement.PlatformObjects.Utils;

using System;
using System.Linq;
using System.Collections.Generic;

using torneTec.PlatformAdapterObjects.Properties;
using torneTec.InterfaceDefinitions.PlatformManagement.Assignment;
using torneTec.PlatformManagement.Automation;

using torneTec.InterfaceDefinitions.CDNGPlatformManagement;

#endregion

namespace torneTec.PlatformAdapterObjects
{
    /// <summary>
    /// Builder for all experiment nodes of an extension
    /// </summary>
    internal class ExperimentNodeBuilder:
        PlatformManagement.Foundation.Utils.DisposableClass
    {


        /// <summary>
        /// Constructor
        /// </summary>
        public ExperimentNodeBuilder(IPlatformObject extension, PlatformXmlParser xmlParser)
        {
            this.extensionNG = extension;
            this.platformXmlParser = xmlParser;

            //Hook up to events
            IMultiprocessorPlatform multi = this.extensionNG as IMultiprocessorPlatform;
            // Subscriptions exist only for a multiprocessor extension whose Platforms collection
            // is observable; otherwise the tree built by CreateNodes is never updated by
            // collection changes.
            if (multi != null)
            {
                IObservablePlatformCollection observable = multi.Platforms as IObservablePlatformCollection;
                if(observable != null)
                {
                    // The collection now references this builder, so Dispose must detach both
                    // handlers to release it.
                    observable.PlatformAdded += this.collection_PlatformAdded;
                    observable.PlatformRemoved += this.collection_PlatformRemoved;
                }
            }
        }

        /// <summary>
        /// Chains to the main constructor first, so the events are hooked up before the node
        /// properties from resources are loaded into the new parser.
        /// </summary>
        public ExperimentNodeBuilder(IPlatformObject extension)
            : this(extension, new PlatformXmlParser())
        {
            //Parse the context menu
            this.platformXmlParser.AddNodeProperties(Resources.ExperimentNodes);
        }


        /// <summary>
        /// Subnodes are appended only when the extension is an experiment tree and the event asks
        /// for them; all new nodes go to the root in one AddNodes call.
        /// </summary>
        private void collection_PlatformAdded(object sender, PlatformCollectionEventArgs e)
        {
            IExperimentTree tree = this.extensionNG as IExperimentTree;
            if (tree != null && e.AddSubnode == true)
            {
                List<ExperimentNode> nodes = new List<ExperimentNode>();
                foreach (ICommonPlatform platform in e.Platforms)
                {
                    // CreateSubnode casts the platform to PlatformBaseSubstitute to link it back
                    // to its node, so every added platform must be that type or this handler
                    // throws.
                    nodes.Add(this.CreateSubnode((ExperimentNode)tree.Root, (IPlatformObject)platform));
                }

                ((ExperimentNode)tree.Root).AddNodes(nodes);
            }
        }

        /// <summary>
        /// Removes the first node whose Source equals the removed platform, detaching it through
        /// the root; when nothing matches, the tree is left as it is.
        /// </summary>
        private void collection_PlatformRemoved(object sender, PlatformCollectionEventArgs e)
        {
            IExperimentTree tree = this.extensionNG as IExperimentTree;
            if (tree != null)
            {
                IExperimentNode node =
                    tree.FindNodes(
                        (IExperimentNode node) =>
                            {
                                // object.Equals tolerates a null Source or a null platform without
                                // throwing.
                                return object.Equals(node.Source, e.Platform);
                            }).FirstOrDefault();

                if (node != null)
                {
                    ((ExperimentNode)tree.Root).RemoveNode((ExperimentNode)node);
                }
            }
        }

        /// <summary>
        /// The root uses the extension as both Source and OwnerExtension; the root itself is not
        /// attached to any tree here, only returned to the caller.
        /// </summary>
        public ExperimentNode CreateNodes()
        {
            ExperimentNode root = new ExperimentNode();

            root.Source = this.extensionNG; 
            root.OwnerExtension = this.extensionNG;
            //device/node type
            root.NodeType = "Extension";

            //Set up the getter functors for each node
            root.PropertyValueGetterFunctor = (IExperimentNode node, string propertyName) =>
                {
                    object PropertyValue = null;
                    // The discontinued flag is read on every property request, even for properties
                    // that do not use it, so Source must implement IExtensionInformation;
                    // Convert.ToBoolean maps a null result to false.
                    bool DiscontinuedDevice = Convert.ToBoolean(((IExtensionInformation)node.Source).GetInformation(ExtensionInformation.Discontinued));
                    switch (propertyName)
                    {
                        case "NodeIcon":
                            // The unboxing cast needs the stored value to be a boxed int; any
                            // other numeric type throws InvalidCastException.
                            PropertyValue = (int)((IExtensionInformation)node.Source).GetInformation(ExtensionInformation.NodeIcon);
                            break;
                        case "StateIcon":
                            PropertyValue = (int)((IExtensionInformation)node.Source).GetInformation(ExtensionInformation.StateIcon);
                            break;
                        case "NodeDisplayText":
                            string nodeDisplayText = ((IPlatformObject)node.Source).PoDisplayName;
                            //If this node is an assignment, specify the assignment information as well
                            IPlatformAssignment2 asAssign = node.Source as IPlatformAssignment2;
                            // Only assignments get a suffix: for name "Dev1", time "T1" and
                            // assigned platform "PB" the text is "Dev1 [T1, assigned to 'PB']";
                            // with no assigned platform it ends in "discontinued" or "unassigned".
                            if (asAssign != null)
                            {
                                // The as-cast yields null for a non-string, and string.Format
                                // prints null as empty text, giving "Dev1 [, unassigned]".
                                string time = (((IExtensionInformation)node.Source).GetInformation(ExtensionInformation.Time)) as string;
                                IPlatformObject assigned = asAssign.AssignedPlatform;
                                if (assigned != null)
                                {
                                    //This assignment refers to a valid platform
                                    nodeDisplayText = string.Format("{0} [{1}, assigned to '{2}']", nodeDisplayText, time, assigned.PoName);
                                }
                                else
                                {
                                    //Assignment information has different texts depending on whether the device
                                    //is discontinued or not
                                    if (DiscontinuedDevice)
                                        nodeDisplayText = string.Format("{0} [{1}, discontinued]", nodeDisplayText, time);
                                    else
                                        nodeDisplayText = string.Format("{0} [{1}, unassigned]", nodeDisplayText, time);
                                }
                            }
                            PropertyValue = nodeDisplayText;
                            break;
                        case "Name":
                            PropertyValue = ((IPlatformObject)node.Source).PoExperimentName;
                            break;
                        case "EnabledState":
                            // For the root, the enabled state is simply the inverse of the
                            // discontinued flag.
                            PropertyValue = !DiscontinuedDevice;
                            break;
                        default:
                            // Unknown names throw instead of returning null, so callers may ask
                            // only for the five names handled above.
                            throw new InvalidOperationException(string.Format("[ExperimentNodesBuilder] Property '{0}' is not defined", propertyName));
                    }
                    return PropertyValue;
                }; 
            //Create the context menu of the experiment node
            root.ContextMenuGetterFunctor = delegate(IExperimentNode node)
                {
                    // A fresh menu is built on every call, so enabled states and merged items
                    // follow the current state each time the menu opens.
                    ExperimentNodeContextMenu rootContextMenu = new ExperimentNodeContextMenu();

                    // The root takes the assignment from the extension itself, whereas subnodes
                    // take it from their own Source.
                    IPlatformAssignment2 assignedPlatform = this.extensionNG as IPlatformAssignment2;

                    bool bForceGreyOut = false;
                    // The extension must derive from ExtensionNGBase, or opening the menu throws.
                    // A running calibration or measurement greys out items through their enabled
                    // getter; visibility is unaffected.
                    if ( ((PlatformCalibrationState)((ExtensionNGBase)this.extensionNG).GetPlatformState(PlatformStates.CalibrationState)) == PlatformCalibrationState.Running
                        || ((MeasurementState)((ExtensionNGBase)this.extensionNG).GetPlatformState(PlatformStates.MeasurementState)) == MeasurementState.Running)
                    {
                        bForceGreyOut = true;
                    }
                    #region Add menu items
                    // The callback supplies text, enabled state, visibility, image and command
                    // execution for every item built below.
                    IContextMenuCallback callback = this.extensionNG as IContextMenuCallback;

                    //Add application menu
                    if (((ExtensionNGBase)this.extensionNG).SupportsAddApplication())
                    {
                        //Add/Remove application with submenu
                        NodeContextMenuItem menuItem = new NodeContextMenuItem() { ID = ((ExtensionNGBase)this.extensionNG).ApplicationMenuID };
                        // The application item is forced visible, overriding the callback's
                        // visibility answer.
                        var appItem = GetMenuItem(menuItem, callback, root, bForceGreyOut);
                        appItem.VisibleGetterFunctor = delegate { return true; };


                        NodeContextMenuItem autorunMenuItem = new NodeContextMenuItem() { ID = (int)EnumMenuItemCommandId.AddApplication };
                        // The nested add-application item is built with grey-out false, so during
                        // a run only the callback decides whether it is enabled.
                        var autorunItem = GetMenuItem(autorunMenuItem, callback, root, false);
                        autorunItem.VisibleGetterFunctor = delegate { return true; };
                        appItem.AddMenuItem(autorunItem);
                        rootContextMenu.AddMenuItem(appItem);
                    }
                    //Add platform item
                    NodeContextMenu temp;
                    // The && chain reaches the BasePlatformNGBase cast only once an assigned
                    // platform exists, and the merged menu appears only when that platform's
                    // parser yields a "ProcessorBoard" menu.
                    if (assignedPlatform != null && assignedPlatform.AssignedPlatform != null && ((PlatformObjects.BasePlatformNGBase)assignedPlatform.AssignedPlatform).XmlParser.GetContextMenu("ProcessorBoard", out temp))
                    {
                        // The first pass drops items with ID 10. The "Platform" pass keeps
                        // everything, and its submenus that share a command ID with ones already
                        // added are merged into them.
                        AddSubmenuItemsRecursive(root, rootContextMenu, temp, callback, bForceGreyOut, true);
                        //Add Settings
                        this.platformXmlParser.GetContextMenu("Platform", out temp);
                        AddSubmenuItemsRecursive(root, rootContextMenu, temp, callback, bForceGreyOut, false);
                    }
                    
                    #endregion

                    return rootContextMenu;
                };

            #region Add subnodes
            // Only platforms present now get subnodes; later changes arrive through the collection
            // event handlers.
            IMultiprocessorPlatform multi = this.extensionNG as IMultiprocessorPlatform;
            if(multi != null)
            {
                List<ExperimentNode> nodes = new List<ExperimentNode>();
                foreach (object o in multi.Platforms)
                {
                    nodes.Add(this.CreateSubnode(root, (IPlatformObject)o));
                }
                root.AddNodes(nodes);
            }
            #endregion

            return root;
        }

        /// <summary>
        /// Copies a parsed menu into the wrapper menu. A submenu whose command ID already exists at
        /// this level is reused rather than duplicated, so if one pass adds submenu 5 with child A
        /// and a later pass brings submenu 5 with child B, one entry 5 holds A and B. Leaf items
        /// are always appended, even repeated IDs. primaryRoot is the node handed to the callback
        /// at every depth.
        /// </summary>
        private void AddSubmenuItemsRecursive(
            ExperimentNode primaryRoot,
            ExperimentNodeContextMenu currentRoot,
            NodeContextMenu currentNode,
            IContextMenuCallback callback,
            bool greyOut,
            bool skipPropertiesItem)
        {

            foreach (NodeContextMenuItem item in currentNode.MenuItems)
            {
                // The skip flag is passed down the recursion, so items with ID 10 are dropped at
                // every level.
                if(skipPropertiesItem == true && item.ID == 10)
                {
                    continue;
                }
                ExperimentNodeContextMenuItem newmenuItem = GetMenuItem(item, callback, primaryRoot, greyOut);
                if (item.SubMenu != null && item.SubMenu.MenuItems.Any())
                {
                    // Only the direct items of currentRoot are compared, so merging happens level
                    // by level.
                    if (currentRoot.MenuItems.Any(x => x.CommandID.Equals(newmenuItem.CommandID)))
                    {
                        // The existing wrapper replaces the freshly built one, which is discarded,
                        // so the recursion adds children into the existing entry.
                        newmenuItem = currentRoot.MenuItems.First(x => x.CommandID.Equals(newmenuItem.CommandID)) as ExperimentNodeContextMenuItem;
                    }
                    else
                    {
                        currentRoot.AddMenuItem(newmenuItem);
                    }
                    AddSubmenuItemsRecursive(primaryRoot, newmenuItem, item.SubMenu, callback, greyOut, skipPropertiesItem);
                }
                else
                {
                    currentRoot.AddMenuItem(newmenuItem);
                }
            }
        }

        /// <summary>
        /// Every getter calls the callback each time it is read, so text and state are live; only
        /// the grey-out flag is fixed when the menu is built. The parent is passed as null and set
        /// when the item is added to a menu.
        /// </summary>
        private ExperimentNodeContextMenuItem GetMenuItem(NodeContextMenuItem item, IContextMenuCallback callback, ExperimentNode node, bool bForceGreyOut)
        {
            return new ExperimentNodeContextMenuItem(item.ID, null)
            {
                DisplayTextGetterFunctor = delegate
                {
                    string menuItemText = "";
                    menuItemText = callback.GetMenuItemText(node, item.ID);
                    // Callback text wins; a null or empty answer falls back to the text parsed
                    // from XML.
                    if(string.IsNullOrEmpty(menuItemText))
                    {
                        menuItemText = item.Text;
                    }
                    return menuItemText;
                },
                EnabledGetterFunctor = delegate { return !bForceGreyOut && callback.GetMenuItemEnabled(node, item.ID); },
                VisibleGetterFunctor = delegate { return callback.GetMenuItemVisible(node, item.ID); },
                ImageGetterFunctor = delegate { return callback.GetMenuItemImage(node, item.ID); },
                InvokeHandler = delegate(int commandID) { return callback.InvokeMenuCommand(node, commandID); }
            };
        }

        /// <summary>
        /// Sets Parent but does not add the child to the parent's list; both callers add the
        /// returned nodes with AddNodes.
        /// </summary>
        private ExperimentNode CreateSubnode(ExperimentNode parent, IPlatformObject child)
        {
            ExperimentNode childnode = new ExperimentNode(child.PoExperimentName);

            childnode.Source = child;
            childnode.OwnerExtension = this.extensionNG;
            childnode.Parent = parent;
            childnode.NodeType = "Substitute";

            //Make sure we connect the platform object node
            ((PlatformBaseSubstitute)child).Node = childnode;

            //Set up property value getters
            childnode.PropertyValueGetterFunctor = (IExperimentNode node, string propertyName) =>
                {
                    object PropertyValue = null;
                    bool DiscontinuedDevice = Convert.ToBoolean(((IExtensionInformation)node.Source).GetInformation(ExtensionInformation.Discontinued));
                    switch (propertyName)
                    {
                        case "NodeIcon":
                            // Subnodes use fixed icon values instead of asking the source, as the
                            // root does.
                            PropertyValue = 46;
                            break;
                        case "StateIcon":
                            PropertyValue = 0;
                            break;
                        case "NodeDisplayText":
                            string nodeDisplayText = ((IPlatformObject)node.Source).PoDisplayName;
                            //If this node is an assignment, specify the assignment information as well
                            IPlatformAssignment2 asAssign = node.Source as IPlatformAssignment2;
                            // With module "M" and assigned platform "PB" this gives "Dev1 (M)
                            // [assigned to 'PB']", or "Dev1 (M) [unassigned]"; the discontinued
                            // case uses the other layout, "Dev1 [M, discontinued]". Without
                            // RootModuleName the plain display name is kept.
                            if (asAssign != null && ((IExtensionInformation)node.Source).HasInformation(ExtensionInformation.RootModuleName))
                            {
                                string moduleName = (((IExtensionInformation)node.Source).GetInformation(ExtensionInformation.RootModuleName)) as string;
                                IPlatformObject assigned = asAssign.AssignedPlatform;
                                if (assigned != null)
                                {
                                    //This assignment refers to a valid platform
                                    nodeDisplayText = string.Format("{0} ({1}) [assigned to '{2}']", nodeDisplayText, moduleName, assigned.PoName);
                                }
                                else
                                {
                                    //Assignment information has different texts depending on whether the device
                                    //is discontinued or not
                                    if (DiscontinuedDevice)
                                        nodeDisplayText = string.Format("{0} [{1}, discontinued]", nodeDisplayText, moduleName);
                                    else
                                        nodeDisplayText = string.Format("{0} ({1}) [unassigned]", nodeDisplayText, moduleName);
                                }
                            }
                            PropertyValue = nodeDisplayText;
                            break;
                        case "Name":
                            PropertyValue = ((IPlatformObject)node.Source).PoExperimentName;
                            break;
                        case "EnabledState":
                            bool enabled = true;
                            // The node is enabled by default when the source has no
                            // CommandCenterExists entry; unlike the root, the discontinued flag
                            // plays no part here.
                            if(((IExtensionInformation)node.Source).HasInformation(ExtensionInformation.CommandCenterExists))
                            {
                                enabled = Convert.ToBoolean(((IExtensionInformation)node.Source).GetInformation(ExtensionInformation.CommandCenterExists));
                            }
                            PropertyValue = enabled;
                            break;
                        default:
                            throw new InvalidOperationException(string.Format("[ExperimentNodesBuilder] Property '{0}' is not defined", propertyName));
                    }
                    return PropertyValue;
                }; 
            //Create the context menu of the experiment node
            childnode.ContextMenuGetterFunctor = delegate(IExperimentNode node)
            {
                bool bForceGreyOut = false;
                // The run state is read from the owning extension, so a calibration or measurement
                // there greys out the menus of all subnodes.
                if (((PlatformCalibrationState)((ExtensionNGBase)this.extensionNG).GetPlatformState(PlatformStates.CalibrationState)) == PlatformCalibrationState.Running
                    || ((MeasurementState)((ExtensionNGBase)this.extensionNG).GetPlatformState(PlatformStates.MeasurementState)) == MeasurementState.Running)
                {
                    bForceGreyOut = true;
                }
                ExperimentNodeContextMenu rootContextMenu = new ExperimentNodeContextMenu();
                // The assignment comes from this node's own Source, but the callbacks receive the
                // captured childnode rather than the node argument.
                IPlatformAssignment2 assignedPlatform = node.Source as IPlatformAssignment2;
                NodeContextMenu temp;
                if (assignedPlatform != null && assignedPlatform.AssignedPlatform != null && ((PlatformObjects.BasePlatformNGBase)assignedPlatform.AssignedPlatform).XmlParser.GetContextMenu("ProcessorBoard", out temp))
                {
                    IContextMenuCallback callback = this.extensionNG as IContextMenuCallback;
                    AddSubmenuItemsRecursive(childnode, rootContextMenu, temp, callback, bForceGreyOut, true);
                    //Add Settings
                    this.platformXmlParser.GetContextMenu("Platform", out temp);
                    AddSubmenuItemsRecursive(childnode, rootContextMenu, temp, callback, bForceGreyOut, false);
                }
                //Return the context menu
                return rootContextMenu;
            };

            return childnode;
        }


        /// <summary>
        /// The Disposed check lets a repeated Dispose skip the unsubscribe; the collection is
        /// looked up the same way the constructor did.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this.Disposed == false)
            {
                //Cleanup event handlers
                IMultiprocessorPlatform multi = this.extensionNG as IMultiprocessorPlatform;
                if (multi != null)
                {
                    IObservablePlatformCollection observable = multi.Platforms as IObservablePlatformCollection;
                    if (observable != null)
                    {
                        observable.PlatformAdded -= this.collection_PlatformAdded;
                        observable.PlatformRemoved -= this.collection_PlatformRemoved;
                    }
                }
            }

            base.Dispose(disposing);
        }
        #region Member Variables

        /// <summary>
        /// Parser that supplies the "Platform" context menu merged into every node's menu.
        /// </summary>
        private PlatformXmlParser platformXmlParser;
        /// <summary>
        /// The extension acts as the root's source, as the owner of every node, and as the target
        /// of all state and callback lookups.
        /// </summary>
        private IPlatformObject extensionNG;
        #endregion
    }
}
