// Stand-in for the host's register info class (torneTec.PlatformManagement.Foundation): a copy of a platform's register entry.
using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Assignment;

namespace torneTec.PlatformManagement.Foundation
{
    [Serializable]
    public class PlatformRegisterInfo : IPlatformRegisterInfo, ICloneable
    {
        public PlatformRegisterInfo()
        {
        }

        public virtual string PlatformType { get; set; }
        public virtual string BoardName { get; set; }
        public virtual string IPAddress { get; set; }
        public virtual int PortAddress { get; set; }
        public virtual string SerialNumber { get; set; }
        public virtual string AliasName { get; set; }
        public virtual string MACAddress { get; set; }
        public virtual PfmInterfaceConnectionType ConnectionType { get; set; }
        public IDictionary<string, object> Configuration { get; set; } = new Dictionary<string, object>();
        public IEnumerable<IPlatformRegisterInfo> Children { get; set; } = new List<IPlatformRegisterInfo>();

        public static PlatformRegisterInfo Create(IPlatformRegisterInfo source)
        {
            if (source == null)
            {
                return null;
            }
            return new PlatformRegisterInfo
            {
                PlatformType = source.PlatformType,
                BoardName = source.BoardName,
                IPAddress = source.IPAddress,
                PortAddress = source.PortAddress,
                SerialNumber = source.SerialNumber,
                AliasName = source.AliasName,
                MACAddress = source.MACAddress,
                ConnectionType = source.ConnectionType,
                Configuration = new Dictionary<string, object>(source.Configuration ?? new Dictionary<string, object>()),
                Children = (source.Children ?? Enumerable.Empty<IPlatformRegisterInfo>()).Select(Create).ToList()
            };
        }

        public static PlatformRegisterInfo Create(IAssignmentInfo source)
        {
            if (source == null)
            {
                return null;
            }
            PlatformRegisterInfo info = new PlatformRegisterInfo
            {
                PlatformType = source.PlatformType.ToString(),
                BoardName = source.BoardName,
                IPAddress = source.NetClient,
                PortAddress = source.PortAddress,
                SerialNumber = source.SerialNumber,
                AliasName = source.AliasName,
                MACAddress = source.MACAddress,
                ConnectionType = source.ConnectionType,
                Children = source.Children.Select(Create).ToList()
            };
            info.Configuration["ProcessorName"] = source.ProcessorName;
            info.Configuration["EnableTopologyCheck"] = source.TopologyCheck ? 1 : 0;
            return info;
        }

        public virtual object Clone()
        {
            PlatformRegisterInfo clone = (PlatformRegisterInfo)MemberwiseClone();
            clone.Configuration = new Dictionary<string, object>(Configuration);
            return clone;
        }
    }
}
