using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using torneTec.Common.Serialization;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Assignment;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
using torneTec.PlatformManagement.Foundation;

namespace torneTec.PlatformAdapterObjects
{
    /// <summary>
    /// The implementation of the <see cref="IAssignmentInfo"/> for classic assignment processing.
    /// </summary>
    [Serializable]
    public class AssignmentInfo : AssignmentInfoBase, IAssignmentInfo, IFilteredProperties
    {
        #region private data
        private IPlatformRegisterInfo registerInfo;
        [NonSerialized]
        private PfmAssignmentMode mode = PfmAssignmentMode.Persistent;
        [NonSerialized]
        private List<IAssignmentInfo> children;

        [NonSerialized]
        private IDictionary<string, object> propertyMap;

        private string boardName;
        private PfmInterfaceConnectionType connectionType;
        private string macAddress;
        private string netClient;
        private int portAddress;
        private string serialNumber;       
        private string processorName;
        private bool topologyCheck;
        private PfmPlatformType platformType;
        private string aliasName;
        #endregion

        #region c'tors
        /// <summary>
        /// Initializes a new instance of the <see cref="AssignmentInfo"/> class.
        /// </summary>
        public AssignmentInfo()
        {
            // The property list mirrors the typed fields by name; the change handler below looks
            // entries up by these exact names, so a renamed entry stops being updated.
            IAssignmentProperty propPlatformType = new AssignmentProperty<int>("PlatformType", (int)platformType);
            Add(propPlatformType);
            IAssignmentProperty propMode = new AssignmentProperty<int>("Mode", (int)mode);
            Add(propMode);
            IAssignmentProperty propConnectionType = new AssignmentProperty<int>("ConnectionType", (int)connectionType);
            Add(propConnectionType);
            IAssignmentProperty propChildren = new AssignmentProperty<int>("Children", 0);
            Add(propChildren);
            IAssignmentProperty propBoardName = new AssignmentProperty<string>("BoardName", string.Empty);
            Add(propBoardName);
            IAssignmentProperty propMACAddress = new AssignmentProperty<string>("MACAddress", string.Empty);
            Add(propMACAddress);
            IAssignmentProperty propNetClient = new AssignmentProperty<string>("NetClient", string.Empty);
            Add(propNetClient);
            IAssignmentProperty propPortAddress = new AssignmentProperty<int>("PortAddress", portAddress);
            Add(propPortAddress);
            IAssignmentProperty propSerialNumber = new AssignmentProperty<string>("SerialNumber", string.Empty);
            Add(propSerialNumber);
            IAssignmentProperty propProcessorName = new AssignmentProperty<string>("ProcessorName", string.Empty);
            Add(propProcessorName);
            IAssignmentProperty propTopology = new AssignmentProperty<bool>("TopologyCheck", topologyCheck);
            Add(propTopology);
            IAssignmentProperty propAliasName = new AssignmentProperty<string>("AliasName", string.Empty);
            Add(propAliasName);

            // Subscribed last, so the property list is not rewritten while it is being filled;
            // every later setter change flows into the matching list entry.
            PropertyChanged += AssignmentInfo_PropertyChanged;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AssignmentInfo"/> class.
        /// </summary>
        /// <param name="assInfo">The assignment information to copy.</param>
        public AssignmentInfo(IAssignmentInfo assInfo)
        {
            if (assInfo != null)
            {
                // Copies from a clone of the source, so the children list and property map here
                // are shallow copies that share child objects with the clone, not with the source
                // itself.
                AssignmentInfo source = assInfo.Clone() as AssignmentInfo;
                // A source that is not an AssignmentInfo leaves every field at its default and the
                // property list empty, because this constructor does not call the parameterless
                // one. An AssignmentInfo source hands on copies of its property list, which the
                // change handler then keeps in step with later setter changes.
                if (source != null)
                {
                    mode = source.Mode;
                    registerInfo = source.RegisterInfo;
                    children = new List<IAssignmentInfo>(source.Children);
                    propertyMap = new Dictionary<string, object>();
                    if (source.propertyMap != null)
                    {
                        foreach (string key in source.propertyMap.Keys)
                        {
                            propertyMap[key] = source.propertyMap[key];
                        }
                    }

                    boardName = source.BoardName;
                    connectionType = source.ConnectionType;
                    macAddress = source.MACAddress;
                    netClient = source.NetClient;
                    portAddress = source.PortAddress;
                    serialNumber = source.SerialNumber;
                    processorName = source.ProcessorName;
                    topologyCheck = source.TopologyCheck;
                    // The platform type is not copied here; the callers set it after the copy.
                    aliasName = source.AliasName;
                    source.Clone(this);
                    PropertyChanged += AssignmentInfo_PropertyChanged;
                }  
            }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="AssignmentInfo"/> class.
        /// </summary>
        /// <param name="mode">The assignment mode.</param>
        /// <param name="registerInfo">The register information.</param>
        public AssignmentInfo(PfmAssignmentMode mode, IPlatformRegisterInfo registerInfo)
            : this()
        {
            // Setters are used here rather than fields so change notification fires and the
            // property list made by the parameterless constructor takes the register's values.
            Mode = mode;
            this.registerInfo = registerInfo;
            if (this.registerInfo != null)
            {
                BoardName = this.registerInfo.BoardName;
                ConnectionType = this.registerInfo.ConnectionType;
                MACAddress = this.registerInfo.MACAddress;
                NetClient = this.registerInfo.IPAddress;
                PortAddress = this.registerInfo.PortAddress;
                SerialNumber = this.registerInfo.SerialNumber;
                AliasName = this.registerInfo.AliasName;
                // The configuration value may be the string "0" or "1" or an int; any other string
                // or type throws, so a bad register entry fails construction.
                if (this.registerInfo.Configuration.TryGetValue("EnableTopologyCheck", out object val))
                {
                    if (val is string)
                    {
                        string strVal = val as string;
                        if (strVal == "0")
                        {
                            TopologyCheck = false;
                        }
                        else if (strVal == "1")
                        {
                            TopologyCheck = true;
                        }
                        else
                        {
                            throw new Exception("AssignmentInfo: Invalid value for DS_PROPERTY_ENABLE_TOPOLOGY_CHECK!");
                        }
                    }
                    else if (val is int)
                    {
                       // Any nonzero int counts as true, for example 2 gives true and 0 gives
                       // false.
                       TopologyCheck = Convert.ToBoolean(val);
                    }
                    else
                    {
                        throw new Exception("AssignmentInfo: Invalid value for DS_PROPERTY_ENABLE_TOPOLOGY_CHECK!");
                    }
                }

                if (this.registerInfo.Configuration.TryGetValue("ProcessorName", out val))
                {
                    ProcessorName = val as string;
                }
                try
                {
                    // Parsing ignores case; a null or unknown platform type name is swallowed and
                    // leaves the previous platform type in place.
                    PlatformType = (PfmPlatformType)Enum.Parse(typeof(PfmPlatformType), this.registerInfo.PlatformType, true);
                }
                catch (ArgumentNullException)
                {
                }
                catch (ArgumentException)
                {
                }
            }
        }

        /// <summary>
        /// Creates the specified assignment infos.
        /// </summary>
        /// <param name="mode">The assignment mode.</param>
        /// <param name="source">The register Infos.</param>
        /// <returns></returns>
        public static AssignmentInfo Create(PfmAssignmentMode mode, IPlatformRegisterInfo source)
        {
            return new AssignmentInfo(mode, source);
        }

        /// <summary>
        /// Gets the property.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="propertyName">Name of the property.</param>
        public static object GetProperty(object obj, string propertyName)
        {
            object result = null;
            // Looks up only public instance properties by exact name; an unknown name yields null,
            // and a null obj throws.
            PropertyInfo publicProperty = obj.GetType().GetProperty(propertyName);
            if (publicProperty != null)
            {
                result = publicProperty.GetValue(obj, null);
            }
            return result;
        }

        /// <summary>
        /// Sets the property.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="propertyValue">The property value.</param>
        public static void SetProperty(object obj, string propertyName, object propertyValue)
        {
            PropertyInfo publicProperty = obj.GetType().GetProperty(propertyName);
            if (publicProperty != null)
            {
                // An unknown name is ignored; a value of the wrong type throws from SetValue.
                publicProperty.SetValue(obj, propertyValue, null);
            }
        }
        #endregion

        private void AssignmentInfo_PropertyChanged(object sender,
            System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Copies the changed typed value into the property list entry of the same name, so the
            // list always matches the fields after a setter change.
            switch (e.PropertyName)
            {
                case "BoardName":
                case "NetClient":
                case "AliasName":
                case "MACAddress":
                case "PortAddress":
                case "SerialNumber":
                case "ProcessorName":
                case "TopologyCheck":
                    object value = GetProperty(this, e.PropertyName);
                    var propertyBase = this.FirstOrDefault(x => x.Name == e.PropertyName);
                    if (propertyBase != null)
                        propertyBase.Value = value;
                    break;
                case "PlatformType":
                case "Mode":
                case "ConnectionType":
                    // Enum properties are stored as int in the list, matching the int entries
                    // created by the parameterless constructor.
                    int valueInt = (int)GetProperty(this, e.PropertyName);
                    var assProperty = this.FirstOrDefault(x => x.Name == e.PropertyName); 
                    if (assProperty != null)
                        assProperty.Value = valueInt;
                    break;
                case "Children":
                    var assProperty2 = this.FirstOrDefault(x => x.Name == e.PropertyName);
                    if (assProperty2 != null)
                        assProperty2.Value = Children.Count();
                    break;
            }
        }

        #region IAssignmentInfo implementation
        /// <summary>
        /// Gets the children of the assignment info.
        /// </summary>
        /// <value>
        /// The children.
        /// </value>
        public IEnumerable<IAssignmentInfo> Children
        {
            get { return this.SubItems; }
        }

        /// <summary>
        /// The assignment mode.
        /// </summary>
        /// <value>
        /// The mode.
        /// </value>
        public PfmAssignmentMode Mode
        {
            get { return mode; }
            set
            {
                PfmAssignmentMode prevVal = mode;
                mode = value;
                if (!Equals(prevVal, mode))
                {
                    OnNotifyPropertyChanged("Mode");
                }
            }
        }

        /// <summary>
        /// Gets or sets the internal register info.
        /// </summary> 
        public IPlatformRegisterInfo RegisterInfo
        {
            get
            {
                // Each read returns a new object, so changes made to the result never reach this
                // instance; assign it back through the setter to keep them.
                return registerInfo != null
                    // this "byvalue copying" is the last resort at the moment, to prevent the PropertyMap being set back to null.
                    // we need an IPlatformRegisterInfo interface with IDictionary setter. the PlatformRegisterInfo class has such a property, but it is
                    // hiding the private property IDictionary getter in the interface. The following "hack" overcomes this issue: the 
                    // internal register info object will have its PropertyMap correctly set upon creation, and the "cloned" RegInfo will maintain the 
                    // property map.
                    ? PlatformRegisterInfo.Create(registerInfo)
                    : PlatformRegisterInfo.Create(this);
            }
            set
            {
                registerInfo = value;
            }
        }

        /// <summary>
        /// Gets or sets the board name.
        /// </summary>
        public string BoardName
        {
            get { return boardName; }
            set
            {
                string prevVal = boardName;
                boardName = value;
                if (!string.Equals(prevVal, boardName))
                {
                    OnNotifyPropertyChanged("BoardName");
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the connection.
        /// </summary>
        public PfmInterfaceConnectionType ConnectionType
        {            
            get { return connectionType; }
            set
            {
                PfmInterfaceConnectionType prevVal = connectionType;
                connectionType = value;
                if (prevVal != connectionType)
                {
                    OnNotifyPropertyChanged("ConnectionType");
                }
            }
        }

        /// <summary>
        /// Gets or sets the MAC address.
        /// </summary>
        public string MACAddress
        {
            get { return macAddress; }
            set
            {
                string prevVal = macAddress;
                macAddress = value;
                if (!string.Equals(prevVal, macAddress))
                {
                    OnNotifyPropertyChanged("MACAddress");
                }
            }
        }

        /// <summary>
        /// Gets or sets the net client.
        /// </summary>
        public string NetClient
        {
            get { return netClient; }
            set
            {
                string prevVal = netClient;
                netClient = value;
                if (!string.Equals(prevVal, netClient))
                {
                    OnNotifyPropertyChanged("NetClient");
                }
            }
        }

        /// <summary>
        /// Gets or sets the alias name.
        /// </summary>
        public string AliasName
        {
            get { return aliasName; }
            set
            {
                string prevVal = aliasName;
                aliasName = value;
                if (!string.Equals(prevVal, aliasName))
                {
                    OnNotifyPropertyChanged("AliasName");
                }
            }
        }

        /// <summary>
        /// Gets or sets the port address.
        /// </summary>
        public int PortAddress
        {
            get { return portAddress; }
            set
            {
                int prevVal = portAddress;
                portAddress = value;
                if (prevVal != portAddress)
                {
                    OnNotifyPropertyChanged("PortAddress");
                }
            }
        }

        /// <summary>
        /// Gets or sets the serial number.
        /// </summary>
        public string SerialNumber
        {
            get { return serialNumber; }
            set
            {
                string prevVal = serialNumber;
                serialNumber = value;
                if (!string.Equals(prevVal, serialNumber))
                {
                    OnNotifyPropertyChanged("SerialNumber");
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the processor.
        /// </summary>
        public string ProcessorName
        {
            get { return processorName; }
            set
            {
                // Unlike the other string setters, this one compares before assigning; both orders
                // notify only on a real change.
                if (value != processorName)
                {
                    processorName = value;
                    OnNotifyPropertyChanged("ProcessorName");
                }
            }
        }

        /// <summary>
        /// Gets or sets topology check connections.
        /// </summary>
        public bool TopologyCheck
        {
            get { return topologyCheck; }
            set
            {
                if (value != topologyCheck)
                {
                    topologyCheck = value;
                    OnNotifyPropertyChanged("TopologyCheck");
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the platform.
        /// </summary>
        public PfmPlatformType PlatformType
        {
            get { return platformType; }
            set
            {
                if (value != platformType)
                {
                    platformType = value;
                    OnNotifyPropertyChanged("PlatformType");
                }
            }
        }

        /// <summary>
        /// Gets or sets the parent.
        /// </summary>
        /// <value>
        /// The parent.
        /// </value>
        internal AssignmentInfo Parent { get; set; }

        /// <summary>
        /// Any property change in a child is reported as a change of Children, so listeners on the
        /// parent see child edits.
        /// </summary>
        private void Child_PropertyChanged(System.Object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnNotifyPropertyChanged("Children");
        }

        /// <summary>
        /// Add a child to the assignment info.
        /// </summary>
        /// <param name="child">The child to add.</param>
        public virtual void Add(IAssignmentInfo child)
        {
            // Add assumes the child is an AssignmentInfo; any other implementation throws after it
            // has already been added to the list.
            SubItems.Add(child);
            OnNotifyPropertyChanged("Children");
            (child as AssignmentInfo).Parent = this;
            (child as AssignmentInfo).PropertyChanged += Child_PropertyChanged;
        }

        /// <summary>
        /// Removes the specified child.
        /// </summary>
        /// <param name="child">The child.</param>
        public virtual bool Remove(IAssignmentInfo child)
        {
            (child as AssignmentInfo).Parent = null;
            (child as IDisposable).Dispose();
            (child as AssignmentInfo).PropertyChanged -= Child_PropertyChanged;
            // Parent and handler are detached and the child disposed before removal is tried, so a
            // child that is not in the list still ends up disposed.
            bool success = children.Remove(child);
            if (success)
            {
                OnNotifyPropertyChanged("Children");
            }
            return success;
        }


        /// <summary>
        /// Removes all.
        /// </summary>
        public virtual void RemoveAll()
        {
            if (children != null)
            {
                foreach (var child in children)
                {
                    {
                        (child as AssignmentInfo).PropertyChanged -= Child_PropertyChanged;
                        (child as AssignmentInfo).Parent = null;
                        (child as IDisposable).Dispose();
                    }
                }
                // Every child is disposed before the list is cleared, so the removed children must
                // not be used afterwards.
                children.Clear();
                OnNotifyPropertyChanged("Children");
            }
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns></returns>
        public virtual object Clone()
        {
            // The object initializer runs the parameterless constructor first, so the clone starts
            // with its own default property list before Clone copies entries in.
            AssignmentInfo clone = new AssignmentInfo
            {
                Mode = Mode,
                registerInfo = PlatformRegisterInfo.Create(registerInfo),
                boardName = boardName != null ? (string)boardName.Clone() : null,
                connectionType = connectionType,
                macAddress = macAddress != null ? (string)macAddress.Clone() : null,
                netClient = netClient != null ? (string)netClient.Clone() : null,
                portAddress = portAddress,
                serialNumber = serialNumber != null ? (string)serialNumber.Clone() : null,
                processorName = processorName != null ? (string)processorName.Clone() : null,
                topologyCheck = topologyCheck,
                platformType = platformType,
                aliasName = aliasName != null ? (string)aliasName.Clone() : null
            };
            // The clone's default entries are replaced by copies of this instance's properties.
            clone.Clear();
            Clone(clone);
            if (children != null)
            {
                // The clone gets clones of the children, so editing one side leaves the other alone.
                clone.children = children.Select(child => (IAssignmentInfo)child.Clone()).ToList();
            }
            if (propertyMap != null)
            {
                clone.propertyMap = new Dictionary<string, object>(propertyMap);
            }
            if (registerInfo != null)
            {
                ICloneable rgInfo = registerInfo as ICloneable;
                if (rgInfo != null)
                {
                    // A cloneable register info replaces the copy made by
                    // PlatformRegisterInfo.Create above.
                    clone.registerInfo = rgInfo.Clone() as IPlatformRegisterInfo;
                }
            }
            return clone;
        }
        #endregion

        #region IFilteredProperties implementation
        /// <summary>
        /// Sets the source to populate the properties of the object.
        /// </summary>
        /// <param name="source">The source.</param>
        public virtual void SetProperties(Converter<Predicate<string>, IDictionary<string, object>> source)
        {
            // The caller builds the map using FilterProperty as the key filter; the map must not
            // be null or the lookup below throws.
            propertyMap = source(FilterProperty);
            if (propertyMap.TryGetValue("AssignmentMode", out object value))
            {
                // The stored value may be any type Convert.ToInt32 accepts, for example "2" or 2.
                mode = (PfmAssignmentMode)Enum.ToObject(typeof(PfmAssignmentMode), Convert.ToInt32(value));
            }
            else
            {
                mode = default(PfmAssignmentMode);
            }

            registerInfo = CreateRegisterInfoFromMap(propertyMap);
            // Fields are set directly here, so no change notification fires and the property list
            // entries keep their old values.
            SetPropertiesInternal();
        }

        private void SetPropertiesInternal()
        {
            if (registerInfo != null)
            {
                boardName = registerInfo.BoardName;
                connectionType = registerInfo.ConnectionType;
                macAddress = registerInfo.MACAddress;
                netClient = registerInfo.IPAddress;                
                aliasName = registerInfo.AliasName;
                portAddress = registerInfo.PortAddress;
                serialNumber = registerInfo.SerialNumber;  
                // Unlike the register constructor, this parse is case sensitive and does not catch
                // errors, so an unknown or null platform type throws.
                platformType = (PfmPlatformType) Enum.Parse(typeof (PfmPlatformType), registerInfo.PlatformType);
                if (registerInfo.Configuration.TryGetValue("ProcessorName", out object value))
                {
                   processorName = value as string;
                }
                if (registerInfo.Configuration.TryGetValue("EnableTopologyCheck", out value))
                {
                    // A numeric string gives nonzero as true, for example "1" true and "0" false;
                    // otherwise Convert.ToBoolean handles values such as "True" or a bool.
                    if (int.TryParse(value as string, out int checkTopology))
                    {
                        topologyCheck = Convert.ToBoolean(checkTopology);
                    }
                    else
                    {
                        topologyCheck = Convert.ToBoolean(value);
                    }
                }
                
            }
        }
       
        /// <summary>
        /// Determines whether [is property propName] [the specified property name].
        /// </summary>
        /// <param name="name">The name.</param>
        protected virtual bool FilterProperty(string name)
        {
            // Only the names listed here reach the property map; anything else the source offers
            // is dropped.
            bool result = false;
            switch (name)
            {
                case "AssignmentMode":
                case "AssignmentPortAddress":
                case "AssignmentSerialNumber":
                case "AssignmentInterfaceConnection":
                case "AssignmentBoardName":
                case "AssignmentNetClient":
                case "AssignmentAliasName":
                case "ProcessorName":
                case "DeviceTypeValue":
                case "AssignmentMACAddress":	                
                    result = true;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Creates the register info from map.
        /// </summary>
        /// <param name="propertyMap">The property map.</param>
        protected virtual IPlatformRegisterInfo CreateRegisterInfoFromMap(IDictionary<string, object> propertyMap)
        {
            return new PlatformRegisterInfoPropertyMap(propertyMap);
        }

        #endregion IFilteredProperties implementation

        #region protected
        /// <summary>
        /// Gets the sub-items.
        /// </summary>
        /// <value>
        /// The sub-items.
        /// </value>
        protected List<IAssignmentInfo> SubItems
        {
            get
            {
                // Created on first use because children is not serialized and is null after
                // deserialization or in copies of a non-AssignmentInfo source.
                if (children == null)
                {
                    children = new List<IAssignmentInfo>();
                }
                return children;
            }
        }
        #endregion protected

        #region IPlatformSerializationBase implementation
        /// <summary>
        /// Object will be deserialized using the stream.
        /// </summary>
        /// <param name="stream">Stream used for deserialization.</param>
        public override bool Deserialize(object stream)
        {
            IDSSerializeExt ext = stream as IDSSerializeExt;
            if (ext != null)
            {
                return base.Deserialize(ext);
            }
            return false;
        }

        /// <summary>
        /// Serializes the object with the passed stream.
        /// </summary>
        /// <param name="stream">Stream used for serialization.</param>
        public override bool Serialize(object stream)
        {
            IDSSerializeExt ext = stream as IDSSerializeExt;
            if (ext != null)
            {
                // Null strings are written as empty, so a round trip turns null into an empty
                // string.
                ext.WriteData("AliasName",  AliasName == null ? string.Empty : AliasName);
                ext.WriteData("BoardName", BoardName == null ? string.Empty : BoardName);
                ext.WriteData("ConnectionType", (int)ConnectionType);
                ext.WriteData("MACAddress", MACAddress  == null ? string.Empty : MACAddress);
                ext.WriteData("Mode", (int)Mode);
                // The child count is written as a string while other ints are written as numbers.
                ext.WriteData("Children", Children.Count().ToString());
                ext.WriteData("NetClient", NetClient == null ?  string.Empty : NetClient);
                ext.WriteData("PlatformType", PlatformType);
                ext.WriteData("PortAddress", PortAddress);
                ext.WriteData("ProcessorName",ProcessorName == null ? string.Empty : ProcessorName);
                ext.WriteData("SerialNumber", SerialNumber == null ? string.Empty : SerialNumber);
                ext.WriteData("TopologyCheck", TopologyCheck ? 1 : 0);
                // The base writes the property list section; children themselves are not written
                // here.
                return base.Serialize(ext);
            }
            return false;
        }
        #endregion IPlatformSerializationBase implementation
    }

    /// <summary>
    /// Base class for assignment info.
    /// </summary>
    public abstract class AssignmentInfoBase : torneTec.PlatformManagement.Foundation.Utils.DisposableClass, IList<IAssignmentProperty>, System.ComponentModel.INotifyPropertyChanged, IPlatformSerializationBase
    {
        private List<IAssignmentProperty> properties = new List<IAssignmentProperty>();
        private Func<string, bool> isPropertyEditableFunctor;

        /// <summary>
        /// Gets or sets the functor that checks whether a property (identified via propName) can be edited.
        /// </summary>
        public Func<string, bool> IsPropertyEditableFunctor
        {
            get
            {
                return isPropertyEditableFunctor;
            }
            set
            {
                isPropertyEditableFunctor = value;
            }
        }

        /// <summary>
        /// Determines the index of a specific item in the <see cref="AssignmentInfoBase" />.
        /// </summary>
        /// <param name="item">The object to locate in the <see cref="AssignmentInfoBase" />.</param>
        /// <returns>The index of item if found in the list; otherwise, -1.</returns>
        public int IndexOf(IAssignmentProperty item)
        {
            if (item != null)
            {
                return properties.IndexOf(item);
            }
            return -1;
        }
        /// <summary>
        /// Inserts an item to the <see cref="AssignmentInfoBase" /> at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which item should be inserted.</param>
        /// <param name="item">The object to insert into the <see cref="AssignmentInfoBase" />.</param>
        public void Insert(int index, IAssignmentProperty item)
        {
            if (item != null)
            {
                properties.Insert(index, item);
            }
        }
        /// <summary>
        /// Removes the <see cref="AssignmentInfoBase" /> item at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the item to remove.</param>
        public void RemoveAt(int index)
        {
            properties.RemoveAt(index);
        }
        

        /// <summary>
        /// Gets or sets the element at the specified index.
        /// </summary>
        public IAssignmentProperty this[int index]
        {
            get
            {
                return properties[index];
            }
            set
            {
                if (value != null)
                {
                    properties[index] = value;
                }
            }
        }
        /// <summary>
        /// Adds an item to the <see cref="AssignmentInfoBase" />.
        /// </summary>
        /// <param name="item">The object to add to the <see cref="AssignmentInfoBase" />.</param>
        public void Add(IAssignmentProperty item)
        {
            if (item != null)
            {
                properties.Add(item);
            }
        }
        /// <summary>
        /// Removes all items from the <see cref="AssignmentInfoBase" />.
        /// </summary>
        public virtual void Clear()
        {
            properties.Clear();
        }
        /// <summary>
        /// Determines whether the <see cref="AssignmentInfoBase" /> contains a specific value.
        /// </summary>
        /// <param name="item">The object to locate in the <see cref="AssignmentInfoBase" />.</param>
        /// <returns>
        ///   <c>true</c> if item is found in the <see cref="AssignmentInfoBase" />; otherwise, <c>false</c>.
        /// </returns>
        public bool Contains(IAssignmentProperty item)
        {
            return properties.Contains(item);
        }
        /// <summary>
        /// Copies to.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <param name="arrayIndex">Index of the array.</param>
        public void CopyTo(IAssignmentProperty[] array, int arrayIndex)
        {
            properties.CopyTo(array, arrayIndex);
        }
        /// <summary>
        /// Gets the number of elements contained in the <see cref="AssignmentInfoBase" />.
        /// </summary>
        public int Count
        {
            get
            {
                return properties.Count;
            }
        }
        /// <summary>
        /// Gets a value indicating whether this instance is read only.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is read only; otherwise, <c>false</c>.
        /// </value>
        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Removes the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        public bool Remove(IAssignmentProperty item)
        {
            if (item != null)
            {
                return properties.Remove(item);
            }
            return false;
        }
        /// <summary>
        /// Gets an enumerator that iterates through the collection.
        /// </summary>
        /// <returns></returns>
        public IEnumerator<IAssignmentProperty> GetEnumerator()
        {
            return properties.GetEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return properties.GetEnumerator();
        }

        /// <summary>
        /// Raises the <see cref="E:NotifyPropertyChanged" /> event.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected void OnNotifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        #region INotifyPropertyChanged implementation
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        #endregion INotifyPropertyChanged implementation

        #region IPlatformSerializationBase implementation
        /// <summary>
        /// Object will be deserialized using the stream.
        /// </summary>
        /// <param name="stream">Stream used for deserialization.</param>
        public virtual bool Deserialize(object stream)
        {
            IDSSerializeExt ext = stream as IDSSerializeExt;
            if (ext != null)
            {
                string sectionAssignPropsName = "AssignmentProperties";
                // A zero return means the section opened; any other value means it is absent, and
                // the method returns false either way.
                int ret = ext.OpenSection(ref sectionAssignPropsName);
                if (ret == 0)
                {
                    sectionAssignPropsName = null;
                    // A null name asks for the next subsection, whose name is returned through the
                    // ref argument; this loops until no subsection is left.
                    ret = ext.OpenSection(ref sectionAssignPropsName);
                    while (ret == 0)
                    {
                        if (sectionAssignPropsName == "AssignmentProperty")
                        {
                            object propName;
                            object value;
                            object propType;
                            // read the name
                            string keyName = "Name";
                            string keyValue = "Value";
                            string keyType = "Type";

                            // read the propName, type and value
                            if (ext.ReadData(ref keyName, out propName) == 0
                                && ext.ReadData(ref keyValue, out value) == 0
                                && ext.ReadData(ref keyType, out propType) == 0)
                            {
                                try
                                {
                                    // An unknown type name gives null, and Convert.ChangeType then
                                    // throws, which the catches below swallow, so that entry is
                                    // skipped.
                                    Type type = Type.GetType(propType.ToString());

                                    // Existing entries are updated in place; unknown names are
                                    // added as new AssignmentProperty entries of the stored type.
                                    var prop = this.FirstOrDefault(x => x.Name == propName.ToString());
                                    if (prop != null)
                                    {
                                        try
                                        {
                                            prop.Value = Convert.ChangeType(value, type);
                                        }
                                        catch (ArgumentNullException)
                                        {
                                        }
                                        catch (ArgumentException)
                                        {
                                        }
                                        catch (InvalidCastException)
                                        {
                                        }
                                        catch (FormatException)
                                        {
                                        }
                                    }
                                    else
                                    {
                                        try
                                        {
                                            prop = Activator.CreateInstance(typeof(AssignmentProperty<>).MakeGenericType(type), propName.ToString(), Convert.ChangeType(value, type)) as IAssignmentProperty;
                                            if (prop != null)
                                            {
                                                Add(prop);
                                            }
                                        }
                                        catch (ArgumentNullException)
                                        {
                                        }
                                        catch (ArgumentException)
                                        {
                                        }
                                        catch (InvalidCastException)
                                        {
                                        }
                                        catch (FormatException)
                                        {
                                        }
                                    }
                                }
                                catch (TypeLoadException )
                                {
                                }

                            }
                        }
                        // Each opened subsection is closed whether or not it was an
                        // AssignmentProperty.
                        ext.CloseSection();

                        sectionAssignPropsName = null;
                        ret = ext.OpenSection(ref sectionAssignPropsName);
                    }
                    ext.CloseSection();
                }
            }

            // Always returns false, even after a full read, so callers cannot use the result to
            // detect success.
            return false;
        }

        /// <summary>
        /// Serializes the object with the passed stream.
        /// </summary>
        /// <param name="stream">Stream used for serialization.</param>
        public virtual bool Serialize(object stream)
        {
            bool success = false;
            IDSSerializeExt ext = stream as IDSSerializeExt;
            if (ext != null)
            {
                string assPropsSectionName = "AssignmentProperties";
                if (ext.NewSection(assPropsSectionName) == 0)
                {
                    success = true;
                    // Every property must implement IPlatformSerializationBase, otherwise Cast
                    // throws during the loop.
                    foreach (IPlatformSerializationBase prop in this.Cast<IPlatformSerializationBase>())
                    {
                        // All properties are written even after a failure; the result is true only
                        // if every one succeeded.
                        success &= prop.Serialize(ext);
                    }
                    ext.CloseSection();
                }
            }
            return success;
        }
        #endregion IPlatformSerializationBase implementation

        /// <summary>
        /// Clones the specified assignment info.
        /// </summary>
        /// <param name="clone">The clone.</param>
        protected void Clone(AssignmentInfoBase clone)
        {
            // Iterates over a copy so that cloning into this same instance would not change the
            // list being walked; properties not ICloneable make Cast throw.
            foreach (var prop in new List<IAssignmentProperty>(properties).Cast<ICloneable>())
            {
                IAssignmentProperty newProp = prop.Clone() as IAssignmentProperty;
                if (newProp != null)
                    clone.Add(newProp);
            }
        }

        /// <summary>
        /// Disposes the specified disposing.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        protected override void Dispose(bool disposing)
        {
            // Runs the cleanup once; the base call still happens on every dispose.
            if (!Disposed)
            {
                OnDisposing();
                foreach (var item in properties)
                {
                    IDisposable disposable = item as IDisposable;
                    if (disposable != null)
                        disposable.Dispose();
                }
                properties.Clear();
            }
            base.Dispose(disposing);
        }
    }
}
