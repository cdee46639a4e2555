// Stand-in for the host's assignment interfaces (torneTec.InterfaceDefinitions.PlatformManagement.Assignment).
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace torneTec.InterfaceDefinitions.PlatformManagement.Assignment
{
    public enum PfmAssignmentMode { Offline, Online, Persistent }

    public interface IAssignmentProperty
    {
        string Name { get; }
        Type Type { get; }
        object Value { get; set; }
        bool IsEditable { get; }
    }

    /// <summary>The assignment of an experiment platform to a real platform.</summary>
    public interface IAssignmentInfo : IList<IAssignmentProperty>, ICloneable, INotifyPropertyChanged, IPlatformSerializationBase, IDisposable
    {
        IEnumerable<IAssignmentInfo> Children { get; }
        PfmAssignmentMode Mode { get; set; }
        IPlatformRegisterInfo RegisterInfo { get; set; }
        string BoardName { get; set; }
        PfmInterfaceConnectionType ConnectionType { get; set; }
        string MACAddress { get; set; }
        string NetClient { get; set; }
        string AliasName { get; set; }
        int PortAddress { get; set; }
        string SerialNumber { get; set; }
        string ProcessorName { get; set; }
        bool TopologyCheck { get; set; }
        PfmPlatformType PlatformType { get; set; }
        void Add(IAssignmentInfo child);
        bool Remove(IAssignmentInfo child);
        void RemoveAll();
    }
}
