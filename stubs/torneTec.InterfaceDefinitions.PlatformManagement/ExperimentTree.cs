// Stand-in for the host's experiment tree interfaces (torneTec.InterfaceDefinitions.PlatformManagement).
using System;
using System.Collections.Generic;

namespace torneTec.InterfaceDefinitions.PlatformManagement
{
    public interface IExperimentNode
    {
        string Name { get; set; }
        string NodeDisplayText { get; set; }
        string NodeType { get; set; }
        int NodeIcon { get; set; }
        int StateIcon { get; set; }
        int UniqueID { get; set; }
        bool EnabledState { get; set; }
        object Source { get; set; }
        IPlatformObject OwnerExtension { get; set; }
        IExperimentNode Parent { get; set; }
        IEnumerable<IExperimentNode> Children { get; }
        IExperimentNodeContextMenu ContextMenu { get; }
        IEnumerable<IExperimentNodeProperty> Properties { get; }
        IExperimentNodeProperty GetProperty(string name);
        bool SetProperty(string name, object value);
        void Refresh();
        event EventHandler<ExperimentNodeModifiedEventArgs> NodeModified;
    }

    public interface IExperimentNodeProperty
    {
        string Name { get; }
        object Value { get; }
        TypeCode Type { get; }
        bool IsEditable { get; }
        bool SetValue(object newValue);
    }

    public interface IExperimentNodeContextMenu
    {
        IEnumerable<IExperimentNodeContextMenuItem> MenuItems { get; }
    }

    public interface IExperimentNodeContextMenuItem
    {
        IExperimentNodeContextMenuItem ParentItem { get; }
        IEnumerable<IExperimentNodeContextMenuItem> SubItems { get; }
        string DisplayText { get; }
        int CommandID { get; }
        int Image { get; }
        bool Enabled { get; }
        bool Visible { get; }
        void Invoke();
    }

    public class ExperimentNodeModifiedEventArgs : EventArgs
    {
        public ExperimentNodeModifiedEventArgs(IExperimentNode node, IEnumerable<IExperimentNode> removedNodes, IEnumerable<IExperimentNode> addedNodes, IEnumerable<string> modifiedProperties)
        {
            Node = node;
            RemovedNodes = removedNodes;
            AddedNodes = addedNodes;
            ModifiedProperties = modifiedProperties;
        }

        public IExperimentNode Node { get; }
        public IEnumerable<IExperimentNode> RemovedNodes { get; }
        public IEnumerable<IExperimentNode> AddedNodes { get; }
        public IEnumerable<string> ModifiedProperties { get; }
    }
}
