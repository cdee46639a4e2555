// Stand-in for the host program's services that platforms look up through the service provider, and its platform seeker:
// tool state and sequences, product mode, project, settings, flight recorder upload, variable object coordinator.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using torneTec.CmnDSMDMInterfacesLib;
using torneTec.COORDINAOTRINTERFACESLib2;
using torneTec.Common.Configuration;
using torneTec.Common.Serialization;
using torneTec.ControlDesk.ProductMode;
using torneTec.ControlDeskSequenceController.Enums;
using torneTec.ControlDeskSequenceController.Interfaces;
using torneTec.ControlDeskSequenceController.Interfaces.Context;
using torneTec.Common.VariableFramework.RasterService.Interfaces.Consumer;
using torneTec.InterfaceDefinitions.CoreRuntime;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Assignment;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
using torneTec.PlatformManagement.PlatformObjects;
using torneTec.ProjectExperimentInternalLib5;

namespace torneTec.PlatformManagement.Host
{
    /// <summary>The host's sequence controller: the tool's online and measuring state and the sequence running now, if any.</summary>
    public class SequenceController : ISequenceController, ICSCStates
    {
        public bool IsOnline { get; set; }
        public bool IsMeasuring { get; set; }
        public ICSCContext CurrentContext { get; set; }

        /// <summary>Starts a sequence of a type: the current context is a step whose parent is the sequence.</summary>
        public CSCContext BeginSequence(SequenceTypes type)
        {
            CSCContext step = new CSCContext(type, new CSCContext(type, null));
            CurrentContext = step;
            return step;
        }

        public void EndSequence() => CurrentContext = null;
    }

    /// <summary>A sequence (or a step of one): the results reported into it and what platforms hand back through it.</summary>
    public class CSCContext : ICSCContext, ICSCContextReloadVariableDescription, ICSCContextCreateRasterService
    {
        public CSCContext(SequenceTypes type, ICSCContext parent)
        {
            SequenceType = type;
            Parent = parent;
        }

        public bool ContinueSequence { get; set; } = true;
        public ICSCMessages Messages => Results;
        public CSCMessages Results { get; } = new CSCMessages();
        public ICSCContext Parent { get; }
        public SequenceTypes SequenceType { get; }
        public Dictionary<string, string> MappingVariableDescriptionToPlatform { get; set; }
        public IAddRemoveRaster AddRemoveRaster { get; set; }
        public torneTec.LegacyRasterService.Interfaces.IRasterService RasterService { get; set; }
    }

    public class CSCMessages : ICSCMessages
    {
        public List<int> Codes { get; } = new List<int>();

        public void AddMessage(int result) => Codes.Add(result);
    }

    public enum ProductMode
    {
        Full,
        Operator,
        Restricted
    }

    /// <summary>The host's working mode; full mode unless set otherwise.</summary>
    public class ProductModeService : IProductModeService
    {
        public ProductMode Mode { get; set; } = ProductMode.Full;

        public bool IsFullOrOperatorModeActive() => Mode == ProductMode.Full || Mode == ProductMode.Operator;
    }

    public class Project : IDSProject5
    {
        public string ProjectRoot { get; set; }
    }

    /// <summary>The host's project manager: the active project and new navigator items.</summary>
    public class ProjectManager : IDSProjectManager
    {
        public Project ActiveProject { get; set; } = new Project();

        public object GetActiveProject() => ActiveProject;

        public object NewItem() => new NavigatorItem();
    }

    /// <summary>The host's settings (general and product settings): a value set here, else the caller's default.</summary>
    public class Settings : IReadSettings, IProductSettingsProviderInternal
    {
        public Dictionary<string, object> Values { get; } = new Dictionary<string, object>();

        public void Set(string section, string name, object value) => Values[section + "/" + name] = value;

        public int ReadInt32(string sectionName, string name, int defaultValue) =>
            Values.TryGetValue(sectionName + "/" + name, out object value) ? Convert.ToInt32(value) : defaultValue;

        public object ReadSetting(string section, string name, string defaultValue, Type type) =>
            Convert.ChangeType(Values.TryGetValue(section + "/" + name, out object value) ? value : defaultValue, type);
    }

    /// <summary>The host's flight recorder upload: remembers each upload asked for.</summary>
    public class FlightRecorderUpload : IDSMeasurementFlightRecorderUpload
    {
        public List<string> Uploads { get; } = new List<string>();

        public void Upload(string platformName, string upLoadPath) => Uploads.Add(platformName + " -> " + upLoadPath);
    }

    /// <summary>The host's variable object coordinator: a variable set per platform with a variable description (named by its id) and the latest measured timestamp.</summary>
    public class VariableObjectCoordinator : _VariableObjectCoordinator, IVariableObjectCoordinator3
    {
        public VariableSets Sets { get; } = new VariableSets();
        public _VariableSets VariableSets => Sets;
        public double LatestTimestamp { get; set; }

        public void GetLatestTimestampSinceMeasurementStart(ref double Timestamp) => Timestamp = LatestTimestamp;

        public VariableSet AddVariableSet(string deviceName)
        {
            VariableSet set = new VariableSet(deviceName);
            Sets.Items.Add(set);
            return set;
        }
    }

    public class VariableSets : _VariableSets
    {
        public List<VariableSet> Items { get; } = new List<VariableSet>();

        public IEnumerator GetEnumerator() => Items.GetEnumerator();
    }

    /// <summary>A platform's variable set; listeners of its events advise on its one connection point.</summary>
    public class VariableSet : _VariableSet, IConnectionPointContainer, IConnectionPoint
    {
        private int lastCookie;

        public VariableSet(string deviceName)
        {
            DeviceName = deviceName;
        }

        public string DeviceName { get; }
        public Dictionary<int, object> Sinks { get; } = new Dictionary<int, object>();

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP) => ppCP = riid == typeof(IVariableSetEvents).GUID ? this : null;

        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum) => throw new NotSupportedException();

        public void GetConnectionInterface(out Guid pIID) => pIID = typeof(IVariableSetEvents).GUID;

        public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC) => ppCPC = this;

        public void Advise(object pUnkSink, out int pdwCookie) => Sinks[pdwCookie = ++lastCookie] = pUnkSink;

        public void Unadvise(int dwCookie) => Sinks.Remove(dwCookie);

        public void EnumConnections(out IEnumConnections ppEnum) => throw new NotSupportedException();

        /// <summary>The set's buffer overflowed: data from the time stamp on is lost; each listener hears it.</summary>
        public void SignalBufferOverflow(double timestamp)
        {
            foreach (IVariableSetEvents sink in Sinks.Values.ToList())
            {
                sink.SignalBufferOverflowDetected(timestamp);
            }
        }
    }

    /// <summary>The host's platform seeker: assigns a platform to the known, plugged hardware platform its assignment names.</summary>
    public class PlatformSeeker : IPlatformSeeker
    {
        private readonly IList<HardwarePlatform> known;

        public PlatformSeeker(IList<HardwarePlatform> known)
        {
            this.known = known;
        }

        /// <summary>Reads the assignment from the stream's "AssignmentInfo" section, else from the platform; an offline assignment assigns nothing.</summary>
        public void ApplyPlatformAssignment(object stream, IPlatformObject platform)
        {
            if (!(platform is IPlatformAssignment assignable))
            {
                return;
            }
            IAssignmentInfo info = assignable.AssignmentInfo;
            string[] wanted = (stream is IDSSerializeExt serialized ? Read(serialized) : null)
                ?? new[] { info?.BoardName, info?.NetClient, info?.SerialNumber, ((int)(info?.Mode ?? PfmAssignmentMode.Offline)).ToString() };
            assignable.SetAssignedPlatform(wanted[3] == ((int)PfmAssignmentMode.Offline).ToString() ? null : Find(platform, wanted));
        }

        public HardwarePlatform Find(IPlatformObject platform, string[] wanted)
        {
            List<HardwarePlatform> candidates = known.Where(h => h.Plugged && h.ProvidedPlatformType == platform.ProvidedPlatformType
                && (h.AssociatedExtension == null || ReferenceEquals(h.AssociatedExtension, platform))).ToList();
            if (!string.IsNullOrEmpty(wanted[0]))
            {
                return candidates.FirstOrDefault(h => string.Equals(h.PoName, wanted[0], StringComparison.OrdinalIgnoreCase));
            }
            if (!string.IsNullOrEmpty(wanted[1]))
            {
                return candidates.FirstOrDefault(h => h.IPAddress == wanted[1]);
            }
            if (!string.IsNullOrEmpty(wanted[2]))
            {
                return candidates.FirstOrDefault(h => h.SerialNumber == wanted[2]);
            }
            return candidates.Count == 1 ? candidates[0] : null;
        }

        private static string[] Read(IDSSerializeExt stream)
        {
            if (stream.SectionName == "AssignmentInfo")
            {
                return new[] { "BoardName", "NetClient", "SerialNumber", "Mode" }
                    .Select(key => stream.ReadData(ref key, out object value) == 0 ? Convert.ToString(value) : null).ToArray();
            }
            string[] found = null;
            string name = null;
            while (found == null && stream.OpenSection(ref name) == 0)
            {
                found = Read(stream);
                stream.CloseSection();
                name = null;
            }
            return found;
        }
    }
}
