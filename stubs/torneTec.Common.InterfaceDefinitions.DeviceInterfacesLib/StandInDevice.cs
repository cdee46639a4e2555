// Stand-in for the COM device behind a platform member substitute (_Device and the device interfaces it offers): states, properties, memory images, measurement rasters and data logger state, kept in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using torneTec.Common.BasicVarDesc;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;
using torneTec.ControlDesk.DataLogging;
using torneTec.ControlDesk.Devices.Capabilities;
using torneTec.ControlDesk.StateChanges;
using torneTec.ControlDesk.VariablesManagementInterfaces.Model;
using torneTec.InterfaceDefinitions.DeviceInterfaces;
using torneTec.InterfaceDefinitions.PlatformManagement;
using ProposedState = torneTec.PlatformManagement.Automation.PlatformProposedCalibrationState;

namespace torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib
{
    /// <summary>
    /// A device that answers with what was put into it and returns 0 from every int-returning method (a call named in Failures fails).
    /// States are kept by id; enum values are stored as int, as a COM VARIANT carries them. Each state starts
    /// idle: measurement (2) data collection done, calibration (3) not calibrated, proposed page (4) not proposed,
    /// tool state (6) offline, plug state (7) unplugged. ActivateCalibrationConcept, command 384 and
    /// ResumeCalibration put the calibration online, DeactivateCalibrationConcept takes it offline;
    /// StartMeasurement and ResumeMeasurement set measuring, StopMeasurement idle; DeviceIsPlugged and the
    /// reconnects set the plug state. Commands, notifications and calls without a state of their own go to Log.
    /// </summary>
    public class StandInDevice : _Device, IDeviceState, IDeviceState2, IDeviceProperties, IDeviceProperties2,
        IDeviceCalibration, IDeviceCalibration2, IDeviceCalibration3, IDeviceCalibration4, IDeviceMemorySegments,
        IDeviceMeasurement, IDeviceMeasurement2, IDeviceMeasurement3, IMeasurementConfiguration, IVariableObserver,
        IDevicePlatformNG, IDeviceReconnect, ISyncGroupMember, IDataLoggingConfiguration_Device, ICalibrationCapabilities,
        ICaptureCapabilities, IDevicePrerequisites, IStateTransitionSupervision, ICalibrationStateChanges,
        IMeasurementStateChanges, IProjectExperimentStateChanges, IDelayedAdjustmentStateChanges
    {
        private const int Measuring = (int)DeviceMeasurementStateValues.DEV_InMeasurement;
        private const int MeasurementIdle = (int)DeviceMeasurementStateValues.DEV_InDataCollectionDone;
        private const int Online = (int)DeviceCalibrationStateValues.CAL_Calibrated;
        private const int Offline = (int)DeviceCalibrationStateValues.CAL_NotCalibrated;
        private const int Plugged = (int)DevicePluggedStateValues.DEVICE_PLUGGED_LIVE;
        private const int Unplugged = (int)DevicePluggedStateValues.dsUnplugged;

        public List<string> Log { get; } = new List<string>();

        private int Note(string entry) { Log.Add(entry); return 0; }

        /// <summary>Calls (by name) that fail: each answers with a new message stack holding the message, as a device that lost its board reports.</summary>
        public Dictionary<string, Common.MessageHandler.BaseMessage> Failures { get; } = new Dictionary<string, Common.MessageHandler.BaseMessage>();

        private int Run(string call, Func<int> action) => Failures.TryGetValue(call, out Common.MessageHandler.BaseMessage failure) ? Common.DSERRORMODULEWRAPPERLib3.MessageStacks.Push(failure) : action();

        private static int Get<TKey>(Dictionary<TKey, object> store, TKey key, out object value)
        {
            value = null;
            store?.TryGetValue(key, out value);
            return 0;
        }

        private static void Copy<TKey>(Dictionary<TKey, object> from, Dictionary<TKey, object> to)
        {
            foreach (KeyValuePair<TKey, object> entry in from)
            {
                to[entry.Key] = entry.Value;
            }
        }

        /// <summary>Values are kept by variable name, or by the element itself when it has none.</summary>
        private static object Key(object element) => (element as IVDVariable)?.Name ?? element ?? string.Empty;

        #region _Device

        public string DeviceName { get; set; }
        public string DisplayName { get; set; }
        public object AddInManager { get; set; }
        public object VariableDescription { get; private set; }
        public object VariableDescriptionContext { get; private set; }
        public object TransportLayer { get; private set; }
        public bool Connected { get; private set; }
        public bool ResourcesManaged { get; private set; }

        /// <summary>The service id written into the descriptions; when unset, the part's position in its group (from 1).</summary>
        public uint? ServiceID { get; set; }

        public int ConnectDevice() => Connect(nameof(ConnectDevice));
        public int ConnectSmartDevice() => Connect(nameof(ConnectSmartDevice));
        public int CreateSmartDeviceHandle() => Note(nameof(CreateSmartDeviceHandle));
        public int PrepareDevice() => Note(nameof(PrepareDevice));
        public int Verify() => Note(nameof(Verify));

        private int Connect(string call) { Connected = true; return Note(call); }

        public int Destroy() { Connected = false; return Note(nameof(Destroy)); }

        public int DetectDevice(ref object p1, ref object p2, ref object p3, ref object p4) => Note(nameof(DetectDevice));

        public int SwitchTransportLayer(object context) { TransportLayer = context; return 0; }

        /// <summary>
        /// Command 147 answers in p2 whether p1 is a predefined calibration memory command; 384 (the
        /// predefined online transition) puts the calibration online, or fails when ExecuteCommand is in Failures;
        /// 200/201 manage and release the resources.
        /// </summary>
        public int ExecuteCommand(int id, ref object p1, ref object p2, ref object p3, ref object p4)
        {
            switch (id)
            {
                case 147:
                    p2 = p1 is int command && Enum.IsDefined(typeof(DevicePredefCalMemoryCommands), command);
                    break;
                case 384:
                    return Run(nameof(ExecuteCommand), () => { States[(int)DeviceCalibrationStateID.DSDEVICE_STATE_CALIBRATION] = Online; return Note($"{nameof(ExecuteCommand)} {id}"); });
                case (int)DevicePluggedCommands.MANAGE_RESOURCES:
                case (int)DevicePluggedCommands.UNMANAGE_RESOURCES:
                    ResourcesManaged = id == (int)DevicePluggedCommands.MANAGE_RESOURCES;
                    break;
            }
            return Note($"{nameof(ExecuteCommand)} {id}");
        }

        /// <summary>A new description also gets this device's info, as InsertDeviceInfo gives it.</summary>
        public int PutVariableDescription(object variableDescription, object context)
        {
            VariableDescription = variableDescription;
            VariableDescriptionContext = context;
            VarDescHandlingFinished = false;
            return variableDescription == null ? 0 : InsertDeviceInfo(ref variableDescription);
        }

        public int InsertDeviceInfo(ref object varDesc)
        {
            IVDVariableDescription description = varDesc as IVDVariableDescription ?? (varDesc as IVariableDescription)?.VarDescWrapper;
            List<IVDVariableDescription> parts = (description?.Parent as IVDVariableDescriptionGroup)?.VariableDescriptions.Cast<IVDVariableDescription>().ToList();
            uint id = ServiceID ?? (uint)Math.Max(1, (parts?.IndexOf(description) ?? 0) + 1);
            if (description?.DeviceInfos is ICollection<IVDDeviceInfo> infos && !infos.Any(i => i.ServiceID == id))
            {
                infos.Add(new VDDeviceInfoClass { ServiceID = id });
            }
            return 0;
        }

        #endregion

        #region States

        public Dictionary<int, object> States { get; } = new Dictionary<int, object>
        {
            [2] = MeasurementIdle,
            [3] = Offline,
            [4] = (int)ProposedState.PPCS_NotProposed,
            [6] = (int)ToolState.Offline,
            [7] = Unplugged
        };

        public Dictionary<(int, int), object> StateAttributes { get; } = new Dictionary<(int, int), object>();
        public Dictionary<int, int> GlobalStates { get; } = new Dictionary<int, int>();

        private static readonly Dictionary<int, Type> stateValues = new Dictionary<int, Type>
        {
            [2] = typeof(DeviceMeasurementStateValues),
            [3] = typeof(DeviceCalibrationStateValues),
            [4] = typeof(ProposedState),
            [6] = typeof(ToolState),
            [7] = typeof(DevicePluggedStateValues)
        };

        public int GetState(int id, out object value) => Get(States, id, out value);

        public int SetState(int id, object value) { States[id] = value is Enum ? Convert.ToInt32(value) : value; return 0; }

        public int GetStateDescription(int id, out string description, out object value)
        {
            GetState(id, out value);
            description = (value is int number && stateValues.TryGetValue(id, out Type type) ? Enum.GetName(type, number) : null)
                ?? value?.ToString();
            return 0;
        }

        public int GetStateAttribute(int id, int attribute, out object value) => Get(StateAttributes, (id, attribute), out value);

        public int SetStateAttribute(int id, int attribute, object value) { StateAttributes[(id, attribute)] = value; return 0; }

        public int NotifyGlobalState(int state, int newValue, int oldValue, object a, object b, object c)
        {
            GlobalStates[state] = newValue;
            return 0;
        }

        public int PreNotifyGlobalState(int state, int newValue, int oldValue, object a, object b, object c)
            => Note($"{nameof(PreNotifyGlobalState)} {state} {newValue}");

        public int PostNotifyGlobalState(int state, int newValue, int oldValue, object a, object b, object c)
            => Note($"{nameof(PostNotifyGlobalState)} {state} {newValue}");

        public int PerformGlobalNotification(int id, object a, object b, object c)
            => Note($"{nameof(PerformGlobalNotification)} {id}");

        public int DeviceIsPlugged(bool plugged) => SetState((int)DeviceStateType.PLUGSTATUS, plugged ? Plugged : Unplugged);
        public int ReconnectPlugged() => Run(nameof(ReconnectPlugged), () => SetState((int)DeviceStateType.PLUGSTATUS, Plugged));
        public int ReconnectUnplugged() => Run(nameof(ReconnectUnplugged), () => SetState((int)DeviceStateType.PLUGSTATUS, Unplugged));
        public object ResumeCalibrationBehaviour { get; private set; }

        public int ResumeCalibration(object behaviour) => Run(nameof(ResumeCalibration), () => { ResumeCalibrationBehaviour = behaviour; return SetState((int)DeviceCalibrationStateID.DSDEVICE_STATE_CALIBRATION, Online); });

        public int ResumeMeasurement() => Run(nameof(ResumeMeasurement), () => SetState((int)DeviceStateType.MEASUREMENTSTATUS, Measuring));

        #endregion

        #region Properties

        public class Property
        {
            public string Name { get; set; }
            public object Value { get; set; }
            public Dictionary<int, object> Attributes { get; } = new Dictionary<int, object>();
            public Dictionary<int, object> Visualisations { get; } = new Dictionary<int, object>();
        }

        public List<Property> Properties { get; } = new List<Property>();
        public bool Dirty { get; set; }
        public HashSet<int> PropertyPages { get; } = new HashSet<int>();
        private int lastPropertyPage;

        private Property Prop(string name, bool create = false)
        {
            Property property = Properties.Find(p => p.Name == name);
            if (property == null && create)
            {
                Properties.Add(property = new Property { Name = name });
            }
            return property;
        }

        private Property Prop(int index) => index >= 0 && index < Properties.Count ? Properties[index] : null;

        public int AddProperty(string name, object value) => SetProperty(name, value);

        public int SetProperty(string name, object value)
        {
            Property property = Prop(name, true);
            Dirty |= !Equals(property.Value, value);
            property.Value = value;
            return 0;
        }

        public int GetProperty(string name, out object value) { value = Prop(name)?.Value; return 0; }

        public int RemoveProperty(string name) { Dirty |= Properties.RemoveAll(p => p.Name == name) > 0; return 0; }

        public int IsProperty(string name) => Prop(name) != null ? 1 : 0;
        public int IsDirty() => Dirty ? 1 : 0;
        public void SetDirty(bool value) => Dirty = value;

        public int GetPropertyCount(out int count) { count = Properties.Count; return 0; }

        public int GetPropertyByIndex(int index, out object value) { value = Prop(index)?.Value; return 0; }

        public int SetPropertyByIndex(int index, object value) => Prop(index) is Property p ? SetProperty(p.Name, value) : 0;

        public int GetPropertyAttribute(string name, int attribute, out object value)
            => Get(Prop(name)?.Attributes, attribute, out value);

        public int GetPropertyAttributeByIndex(int index, int attribute, out object value)
            => Get(Prop(index)?.Attributes, attribute, out value);

        public int SetPropertyAttribute(string name, int attribute, object value) { Prop(name, true).Attributes[attribute] = value; return 0; }

        public int SetPropertyAttributeByIndex(int index, int attribute, object value)
            => Prop(index) is Property p ? SetPropertyAttribute(p.Name, attribute, value) : 0;

        public int GetPropertyVisualisation(string name, int id, out object value)
            => Get(Prop(name)?.Visualisations, id, out value);

        public int SetPropertyVisualisation(string name, int id, object value) { Prop(name, true).Visualisations[id] = value; return 0; }

        /// <summary>The page shows every property by name under the device's display name.</summary>
        public int GetPropertyPageInfo(int type, object page, out string caption, out object names, out int cookie)
        {
            caption = DisplayName ?? DeviceName;
            names = Properties.Select(p => p.Name).ToArray();
            PropertyPages.Add(cookie = ++lastPropertyPage);
            return 0;
        }

        public int UnadvicePropertyPageInfo(int cookie) { PropertyPages.Remove(cookie); return 0; }

        #endregion

        #region Calibration

        /// <summary>A memory image: its type (MIT_* value), the file it came from or went to, attributes and the values written into it.</summary>
        public class MemoryImage
        {
            public int Id { get; internal set; }
            public int Type { get; internal set; }
            public string Path { get; set; }
            public HexFileFormats Format { get; set; }
            public object Content { get; set; }
            public uint CheckSum { get; set; }
            public Dictionary<int, object> Attributes { get; } = new Dictionary<int, object>();
            public Dictionary<object, object> Values { get; } = new Dictionary<object, object>();
        }

        public class MemorySegment
        {
            public string Name { get; set; }
        }

        /// <summary>The values in the device's memory, by variable name.</summary>
        public Dictionary<object, object> Memory { get; } = new Dictionary<object, object>();
        public object MemoryContent { get; private set; }
        public List<MemoryImage> Images { get; } = new List<MemoryImage>();
        public int ActiveImage { get; private set; } = -1;
        public HashSet<(int, int)> Permissions { get; } = new HashSet<(int, int)>();
        public object Connections { get; private set; }
        public Dictionary<string, object> Segments { get; } = new Dictionary<string, object>();
        public bool EnableMemorySegmentBasedEcuImageCreation { get; set; }
        private int nextImage = 1;

        private MemoryImage Image(int id) => Images.Find(i => i.Id == id);

        private MemoryImage NewImage(int type, MemoryImage source = null, int id = 0)
        {
            MemoryImage image = new MemoryImage { Id = id > 0 ? id : nextImage, Type = type, Path = source?.Path, Format = source?.Format ?? default, Content = source?.Content };
            nextImage = Math.Max(nextImage, image.Id + 1);
            if (source != null)
            {
                Copy(source.Values, image.Values);
                Copy(source.Attributes, image.Attributes);
            }
            Images.Add(image);
            return image;
        }

        /// <summary>A small text file with the image's id, type and values, so that the user finds what was exported.</summary>
        private void WriteImage(MemoryImage image, string path, HexFileFormats format)
        {
            if (image != null && !string.IsNullOrEmpty(path))
            {
                File.WriteAllLines(path, new[] { $"; memory image {image.Id} (type {image.Type}, {format}) of {DisplayName ?? DeviceName}" }
                    .Concat(image.Values.Select(v => $"{v.Key}={v.Value}")));
            }
        }

        /// <summary>The byte sum of the image's values written as sorted "name=value" lines.</summary>
        private static uint Sum(MemoryImage image)
            => image == null ? 0u : (uint)Encoding.UTF8.GetBytes(string.Join("\n", image.Values.Select(v => $"{v.Key}={v.Value}").OrderBy(s => s, StringComparer.Ordinal))).Sum(b => (long)b);

        public int ActivateCalibrationConcept() => SetState((int)DeviceCalibrationStateID.DSDEVICE_STATE_CALIBRATION, Online);
        public int DeactivateCalibrationConcept() => SetState((int)DeviceCalibrationStateID.DSDEVICE_STATE_CALIBRATION, Offline);
        public bool CanReadViaCalibrationInterface(IVDVariable variable) => variable != null && VariableDescription != null;

        public int Read(object element, ref object value) { value = Memory.TryGetValue(Key(element), out object stored) ? stored : value; return 0; }

        public int Write(object element, object value) { Memory[Key(element)] = value; return 0; }

        public int ReadFromImage(int id, object element, ref object value)
        {
            value = Image(id) is MemoryImage image && image.Values.TryGetValue(Key(element), out object stored) ? stored : value;
            return 0;
        }

        public int WriteToImage(int id, object element, object value)
        {
            if (Image(id) is MemoryImage image)
            {
                image.Values[Key(element)] = value;
            }
            return 0;
        }

        public int UploadVariableToImage(int id, object element, object value) => WriteToImage(id, element, Memory.TryGetValue(Key(element), out object stored) ? stored : value);

        public int DownloadVariableFromImage(int id, object element, object value)
        {
            ReadFromImage(id, element, ref value);
            return Write(element, value);
        }

        public int ReadDirect(ref object content) { content = MemoryContent; return 0; }

        public int WriteDirect(object content) { MemoryContent = content; return 0; }

        public int ReadFromImageDirect(int id, ref object content) { content = Image(id)?.Content; return 0; }

        public int WriteToImageDirect(int id, object content)
        {
            if (Image(id) is MemoryImage image)
            {
                image.Content = content;
            }
            return 0;
        }

        public int Upload() => UploadMemoryImage(ActiveImage, ref Unused);
        public int Download() => DownloadMemoryImage(ActiveImage, ref Unused);
        private object Unused;

        /// <summary>Copies the device's memory into the image.</summary>
        public int UploadMemoryImage(int id, ref object info)
        {
            if (Image(id) is MemoryImage image)
            {
                Copy(Memory, image.Values);
                image.Content = MemoryContent ?? image.Content;
            }
            return 0;
        }

        /// <summary>Copies the image into the device's memory.</summary>
        public int DownloadMemoryImage(int id, ref object info)
        {
            if (Image(id) is MemoryImage image)
            {
                Copy(image.Values, Memory);
                MemoryContent = image.Content ?? MemoryContent;
            }
            return 0;
        }

        public int ApplyAdjustment(int id) => DownloadMemoryImage(id, ref Unused);
        public int CancelAdjustment(int id) => UploadMemoryImage(id, ref Unused);

        public int AddMemoryImage(MemoryImageType type, int source, out int id) { id = NewImage((int)type, Image(source)).Id; return 0; }

        /// <summary>Type 0 (MIT_NONE) gives the active image; a type without an image gets a new one.</summary>
        public int GetMemoryImageId(int type, out int id)
        {
            id = type == 0 ? ActiveImage : (Images.Find(i => i.Type == type) ?? NewImage(type)).Id;
            return 0;
        }

        public int GetMemoryImageCount(out int count) { count = Images.Count; return 0; }

        public int GetMemoryImage(int id, ref object image) { image = Image(id); return 0; }

        public int GetActiveMemoryImage(out int id) { id = ActiveImage; return 0; }

        public int SetActiveMemoryImage(int id) { ActiveImage = Image(id) != null ? id : ActiveImage; return 0; }

        public int RemoveMemoryImage(int id)
        {
            Images.RemoveAll(i => i.Id == id);
            ActiveImage = ActiveImage == id ? -1 : ActiveImage;
            return 0;
        }

        public int GetMemoryImageAttribute(int id, int attribute, out object value) => Get(Image(id)?.Attributes, attribute, out value);

        public int SetMemoryImageAttribute(int id, int attribute, object value)
        {
            if (Image(id) is MemoryImage image)
            {
                image.Attributes[attribute] = value;
            }
            return 0;
        }

        /// <summary>An image that does not exist yet is created with the given id (type MIT_LOAD).</summary>
        public int LoadMemoryImage(int id, string path, HexFileFormats format)
        {
            MemoryImage image = Image(id) ?? NewImage(4, null, id);
            image.Path = path;
            image.Format = format;
            return 0;
        }

        /// <summary>Loads into the active image; without one, into a new image of type MIT_LOAD that becomes active.</summary>
        public int LoadHexFile(string path, HexFileFormats format)
        {
            ActiveImage = (Image(ActiveImage) ?? NewImage(4)).Id;
            return LoadMemoryImage(ActiveImage, path, format);
        }

        public int ExportMemoryImage(int id, string path, HexFileFormats format) { WriteImage(Image(id), path, format); return 0; }

        /// <summary>An empty path saves to the file the image came from; the image keeps the path it was saved to.</summary>
        public int SaveMemoryImage(int id, ref string path, HexFileFormats format)
        {
            if (Image(id) is MemoryImage image)
            {
                path = string.IsNullOrEmpty(path) ? image.Path : path;
                WriteImage(image, path, format);
                image.Path = path;
                image.Format = format;
            }
            return 0;
        }

        public int DeleteCacheFile(int id) => Note($"{nameof(DeleteCacheFile)} {id}");

        public int CalculateCheckSum(int id, CheckSumAlgorithm algorithm)
        {
            if (Image(id) is MemoryImage image)
            {
                image.CheckSum = Sum(image);
            }
            return 0;
        }

        public int CalculateSegmentCheckSum(int id, object segment, int algorithm, out object result) { result = Sum(Image(id)); return 0; }

        /// <summary>Consistent when the active image holds exactly the values in the device's memory.</summary>
        public int CheckConsistency(ref object result)
        {
            result = Image(ActiveImage) is MemoryImage image && image.Values.Count == Memory.Count && !image.Values.Except(Memory).Any();
            return 0;
        }

        public int RequestPermission(int type, int parameter) { Permissions.Add((type, parameter)); return 0; }

        public int ReturnPermission(int type, int parameter) { Permissions.Remove((type, parameter)); return 0; }

        /// <summary>Every element is connected (state 0) and has no purpose text.</summary>
        public int SetConnections(object elements, out object states, out object purposes, object all)
        {
            Connections = elements;
            int count = (elements as ICollection)?.Count ?? 0;
            states = new int[count];
            purposes = Enumerable.Repeat(string.Empty, count).ToArray();
            return 0;
        }

        public int AddMemorySegment(string name, object segment) { Segments[name] = segment; return 0; }

        public int NewMemorySegment(string name, out object segment)
        {
            Segments[name] = segment = new MemorySegment { Name = name };
            return 0;
        }

        public int GetMemorySegment(string name, out object segment) => Get(Segments, name, out segment);

        public int GetSegmentCount(out int count) { count = Segments.Count; return 0; }

        public object GetMemorySegments(int attribute) => Segments.Keys.ToArray();

        public int RemoveMemorySegment(string name) { Segments.Remove(name); return 0; }

        /// <summary>Valid (1) when the named parent and inclusion segments exist; an empty name is not checked.</summary>
        public int VerifyMemorySegments(out int valid, string parent, string inclusion)
        {
            valid = new[] { parent, inclusion }.All(s => string.IsNullOrEmpty(s) || Segments.ContainsKey(s)) ? 1 : 0;
            return 0;
        }

        #endregion

        #region Measurement

        /// <summary>The measurement rasters by name, each with the names of its signals.</summary>
        public Dictionary<string, List<string>> Rasters { get; } = new Dictionary<string, List<string>>();
        public Dictionary<string, object> RasterConfigurations { get; } = new Dictionary<string, object>();
        public List<string> ObserverSignals { get; } = new List<string>();
        public int ObserverEnabled { get; set; }
        public bool ObserverRunning { get; private set; }
        public string MeasurementRaster { get; private set; }
        public object MeasurementStartTime { get; private set; }
        public bool VarDescHandlingFinished { get; private set; }
        public bool IsResynchronizationThreadRunning { get; set; }
        public bool IsMeasurementThreadRunning => Equals(States[(int)DeviceStateType.MEASUREMENTSTATUS], Measuring);

        private List<string> Signals(string raster)
        {
            if (!Rasters.TryGetValue(raster ?? string.Empty, out List<string> signals))
            {
                Rasters[raster ?? string.Empty] = signals = new List<string>();
            }
            return signals;
        }

        /// <summary>The raster is named as its raster info (wrapped in an UnknownWrapper) names it, otherwise "Raster" and a number.</summary>
        public int AddMeasurementRaster(object rate, out string name)
        {
            name = ((rate as UnknownWrapper)?.WrappedObject as IVDRasterInfo ?? rate as IVDRasterInfo)?.Name;
            name = string.IsNullOrEmpty(name) ? $"Raster{Rasters.Count + 1}" : name;
            Signals(name);
            return 0;
        }

        public int AddMeasurementRasterXAxis(object callback, string raster, out string signal)
        {
            Signals(raster).Add(signal = raster + ".XAxis");
            return 0;
        }

        /// <summary>The signal is named by its key, otherwise by its variable.</summary>
        public int AddMeasurementSignal(object element, object callback, string raster, string key, out string signal)
        {
            Signals(raster).Add(signal = string.IsNullOrEmpty(key) ? Key(element).ToString() : key);
            return 0;
        }

        public int RemoveMeasurementRaster(string raster) { Rasters.Remove(raster ?? string.Empty); return 0; }

        public int RemoveMeasurementSignal(string raster, string signal)
        {
            if (Rasters.TryGetValue(raster ?? string.Empty, out List<string> signals))
            {
                signals.Remove(signal);
            }
            return 0;
        }

        public int InitializeMeasurement() { Rasters.Clear(); return 0; }

        public int AddRasterConfiguration(string raster, object configuration) { RasterConfigurations[raster] = configuration; return 0; }

        public int RemoveRasterConfiguration(string raster) { RasterConfigurations.Remove(raster); return 0; }

        public int PreStartMeasurement(string raster) { MeasurementRaster = raster; return 0; }

        public int StartMeasurement(string raster) => SetState((int)DeviceStateType.MEASUREMENTSTATUS, Measuring);

        public int PostStartMeasurement(object startTime, string raster) => Run(nameof(PostStartMeasurement), () => { MeasurementStartTime = startTime; return 0; });

        public int StopMeasurement(string raster) => SetState((int)DeviceStateType.MEASUREMENTSTATUS, MeasurementIdle);
        public int FetchData() => Note(nameof(FetchData));
        public int Synchronize() => Note(nameof(Synchronize));
        public void ShutdownZombifiedMeasurementThread() => StopMeasurement(null);
        public void ShutdownZombifiedResynchronizationThread() => IsResynchronizationThreadRunning = false;

        public int VOCOnNewVardescHandlingFinished() { VarDescHandlingFinished = true; return 0; }

        public int AddSignalToObserver(object element, object callback, string key, out string signal)
        {
            ObserverSignals.Add(signal = string.IsNullOrEmpty(key) ? Key(element).ToString() : key);
            return 0;
        }

        public int AddXAxisToObserver(object callback, out string signal) { ObserverSignals.Add(signal = "XAxis"); return 0; }

        public int RemoveSignalFromObserver(string signal) { ObserverSignals.Remove(signal); return 0; }

        public int StartVariableObserver() => Run(nameof(StartVariableObserver), () => Observe(true));
        public int StopVariableObserver() => Run(nameof(StopVariableObserver), () => Observe(false));
        public int FetchDataFromObserver() => Note(nameof(FetchDataFromObserver));

        private int Observe(bool running) { ObserverRunning = running; return 0; }

        #endregion

        #region Synchronization and capabilities

        public object MasterReferenceClock { get; private set; }
        public bool HasMasterReferenceClock => MasterReferenceClock != null;
        public bool SyncGroupMaster { get; set; }
        public bool SyncGroupMember { get; set; }
        public bool UseSimTimestamps { get; set; }
        public bool UseTimeStampRounding { get; set; }
        public CaptureCapabilities CaptureCapabilities { get; set; }
        public bool MustDisconnectBeforeVariableDescriptionReplacement { get; set; }

        /// <summary>The device has no clock of its own; it answers with the master clock it was given, if any.</summary>
        public int getReferenceClock(ref object clock) { clock = MasterReferenceClock; return 0; }

        public void enableMasterReferenceClock(object clock) => MasterReferenceClock = clock;
        public void disableMasterReferenceClock() => MasterReferenceClock = null;

        #endregion

        #region Data logging

        public IDataLoggerTemplateConfiguration LoggerConfiguration { get; private set; }
        public string LoggerTemplateFile { get; private set; }
        public bool LoggerConfigurationApplied { get; private set; }
        /// <summary>The id of the configuration on the platform; null when there is none.</summary>
        public string LoggerConfigurationID { get; private set; }
        public string LoggerElfFile { get; private set; }
        public string LoggerHexFile { get; private set; }
        public bool LoggersRunning { get; private set; }

        /// <summary>The device's three answers to CheckIfDataLoggingIsSupported.</summary>
        public (bool TypeSupports, bool Ready, bool Supports) DataLoggingSupport { get; set; } = (true, true, true);

        public bool CheckIfDataLoggingIsSupported(out bool typeSupports, out bool ready, out bool supports)
        {
            (typeSupports, ready, supports) = DataLoggingSupport;
            return true;
        }

        /// <summary>
        /// The DAQ layout: rasters get ids 1, 2, ...; each record starts with an 8-byte time stamp followed by
        /// 8 bytes for each signal and sub-signal, defined as {raster id, position from 1}; an enabled start
        /// trigger is defined as {raster id, 1}, an enabled stop trigger as {raster id, 2}.
        /// </summary>
        public void SetLoggerConfigurationParameters(IDataLoggerTemplateConfiguration template)
        {
            LoggerConfiguration = template;
            uint rasterId = 0;
            foreach (IDataLoggerRasterConfiguration raster in template.DataLoggerRasterConfigurations ?? new IDataLoggerRasterConfiguration[0])
            {
                raster.RasterID = ++rasterId;
                raster.TimestampByteOffsetInRecord = 0;
                uint position = 0, offset = 8;
                foreach (IDataLoggerSignalConfiguration_Device signal in (raster.SignalConfigurations ?? new IDataLoggerSignalConfiguration[0]).OfType<IDataLoggerSignalConfiguration_Device>())
                {
                    signal.SignalDefinitionForDsDaq = new[] { rasterId, ++position };
                    signal.ByteOffsetInRecord = offset;
                    offset += 8;
                    foreach (IDataLoggerSubsignalConfiguration_Device subsignal in (signal.SubsignalConfigurations ?? new IDataLoggerSubsignalConfiguration_Device[0]).Where(s => s != null))
                    {
                        subsignal.SignalDefinitionForDsDaq = new[] { rasterId, ++position };
                        subsignal.ByteOffsetInRecord = offset;
                        offset += 8;
                    }
                }
                raster.RecordSize = offset;
                DefineTrigger(raster.StartTrigger, rasterId, 1);
                DefineTrigger(raster.StopTrigger, rasterId, 2);
            }
        }

        private static void DefineTrigger(IDataLoggerTriggerConfiguration trigger, uint rasterId, uint kind)
        {
            if (trigger?.Enabled == true)
            {
                trigger.TriggerDefinitionForDsDaq = new[] { rasterId, kind };
            }
        }

        /// <summary>Lays the template out again, so that triggers enabled since it was configured are defined.</summary>
        public bool PrepareToActivateDataLogger(IDataLoggerTemplateConfiguration template, string file)
        {
            SetLoggerConfigurationParameters(template);
            LoggerTemplateFile = file;
            return true;
        }

        /// <summary>Each hardware master trigger is given the service id as its sequence and an id made of the service id, raster id and kind.</summary>
        public bool PrepareHardwareLoggerTriggers(IDataLoggerTemplateConfiguration template, long serviceId)
        {
            foreach (IDataLoggerRasterConfiguration raster in template.DataLoggerRasterConfigurations)
            {
                foreach ((IDataLoggerTriggerConfiguration trigger, int kind) in new[] { (raster.StartTrigger, 1), (raster.StopTrigger, 2) })
                {
                    if (trigger != null && trigger.HardwareTrigger && trigger.MasterTrigger)
                    {
                        trigger.ApplicationSequenceId = serviceId;
                        trigger.TriggerId = (serviceId << 16) | (raster.RasterID << 2) | (uint)kind;
                    }
                }
            }
            return true;
        }

        public bool PrepareRemoteLoggerTriggers(IDataLoggerTemplateConfiguration template)
        {
            SetLoggerConfigurationParameters(template);
            return true;
        }

        public bool ApplyDataLoggerConfiguration(IDataLoggerTemplateConfiguration template)
        {
            LoggerConfiguration = template;
            return LoggerConfigurationApplied = true;
        }

        public bool FinalizeDataLoggerActivation(string id, string elffile, string hexfile) => PutLogger(id, elffile, hexfile);
        public bool DownloadDataLoggerConfigurationFromRta(string id, string elffile, string hexfile) => PutLogger(id, elffile, hexfile);

        private bool PutLogger(string id, string elffile, string hexfile)
        {
            LoggerConfigurationID = id;
            LoggerElfFile = elffile;
            LoggerHexFile = hexfile;
            return true;
        }

        /// <summary>The loggers run with a prepared template or a configuration on the platform.</summary>
        public bool StartAllDataLoggers() => LoggersRunning = LoggerTemplateFile != null || LoggerConfigurationID != null;

        public bool StopAllDataLoggers() { LoggersRunning = false; return true; }

        public void DeactivateDataLogger()
        {
            LoggersRunning = LoggerConfigurationApplied = false;
            LoggerConfigurationID = LoggerElfFile = LoggerHexFile = LoggerTemplateFile = null;
        }

        public void GetConfigurationIDonPlatform(ref bool onPlatform, ref string ID)
        {
            onPlatform = LoggerConfigurationID != null;
            ID = LoggerConfigurationID ?? string.Empty;
        }

        #endregion

        #region State change notifications

        public void OnlineCalibrationStartImminent(object context) => Note(nameof(OnlineCalibrationStartImminent));
        public void OnlineCalibrationStarting(object context) => Note(nameof(OnlineCalibrationStarting));
        public void OnlineCalibrationStarted(object context) => Note(nameof(OnlineCalibrationStarted));
        public void OnlineCalibrationStartingFailed(object context) => Note(nameof(OnlineCalibrationStartingFailed));
        public void OnlineCalibrationStopImminent(object context) => Note(nameof(OnlineCalibrationStopImminent));
        public void OnlineCalibrationStopping(object context) => Note(nameof(OnlineCalibrationStopping));
        public void OnlineCalibrationStopped(object context) => Note(nameof(OnlineCalibrationStopped));
        public void PerformPresynchronization(object context) => Note(nameof(PerformPresynchronization));
        public void TerminateTimestampSynchronization(object context) => Note(nameof(TerminateTimestampSynchronization));
        public void FinalizePresynchronization(object context) => Note(nameof(FinalizePresynchronization));
        public void MeasurementStartImminent(object context) => Note(nameof(MeasurementStartImminent));
        public void MeasurementStarting(object context) => Note(nameof(MeasurementStarting));
        public void MeasurementStarted(object context) => Note(nameof(MeasurementStarted));
        public void MeasurementStartFailed(object context) => Note(nameof(MeasurementStartFailed));
        public void MeasurementStopImminent(object context) => Note(nameof(MeasurementStopImminent));
        public void MeasurementStopping(object context) => Note(nameof(MeasurementStopping));
        public void MeasurementStopped(object context) => Note(nameof(MeasurementStopped));
        public void OnPreLoadProject(object context) => Note(nameof(OnPreLoadProject));
        public void OnLoadProject(object context) => Note(nameof(OnLoadProject));
        public void OnPostLoadProject(object context) => Note(nameof(OnPostLoadProject));
        public void OnPreCloseProject(object context) => Note(nameof(OnPreCloseProject));
        public void OnCloseProject(object context) => Note(nameof(OnCloseProject));
        public void OnPostCloseProject(object context) => Note(nameof(OnPostCloseProject));
        public void OnPreLoadExperiment(object context) => Note(nameof(OnPreLoadExperiment));
        public void OnLoadExperiment(object context) => Note(nameof(OnLoadExperiment));
        public void OnPostLoadExperiment(object context) => Note(nameof(OnPostLoadExperiment));
        public void OnPreCloseExperiment(object context) => Note(nameof(OnPreCloseExperiment));
        public void OnCloseExperiment(object context) => Note(nameof(OnCloseExperiment));
        public void OnPostCloseExperiment(object context) => Note(nameof(OnPostCloseExperiment));
        public void StartDelayedAdjustment(object context) => Note(nameof(StartDelayedAdjustment));
        public void StopDelayedAdjustment(object context) => Note(nameof(StopDelayedAdjustment));
        public void CleanupDelayedAdjustment(object context) => Note(nameof(CleanupDelayedAdjustment));
        public void StartInternalDelayedAdjustment(object context) => Note(nameof(StartInternalDelayedAdjustment));
        public void StopInternalDelayedAdjustment(object context) => Note(nameof(StopInternalDelayedAdjustment));
        public void CleanupInternalDelayedAdjustment(object context) => Note(nameof(CleanupInternalDelayedAdjustment));

        #endregion
    }
}
