using torneTec.Common.MeasurementConfiguration;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformManagement.Foundation;
using System;
using System.Collections.Generic;

namespace torneTec.PlatformAdapterObjects
{
    /// <summary>
    /// Defines the <see cref="PlatformRegisterInfoPropertyMap" />
    /// The PlatformRegisterInfo object is used by the PlatformEngine when detecting 
    /// and assigning platforms. It contains information about the platform type, 
    /// connection, and features. The object is usually provided by the platform 
    /// as part of the detection and assignment process. The IPlatformRegisterInfo interface
    /// provides read only access to this object. 
    /// </summary>
    [Serializable]
    public class PlatformRegisterInfoPropertyMap : PlatformRegisterInfo
    {
        /// <summary>
        /// Defines the propertyMap
        /// </summary>
        private IDictionary<string, object> propertyMap;

        /// <summary>
        /// Initializes a new instance of the <see cref="PlatformRegisterInfoPropertyMap"/> class.
        /// </summary>
        /// <param name="propertyMap">The propertyMap<see cref="IDictionary{string, object}"/></param>
        public PlatformRegisterInfoPropertyMap(IDictionary<string, object> propertyMap)
          : base()
        {
            this.propertyMap = propertyMap;
            // The same dictionary instance is shared with the base Configuration, so setters below
            // that write to propertyMap are also visible through Configuration.
            Configuration = this.propertyMap;
        }

        /// <summary>
        /// Gets or sets the PlatformType
        /// </summary>
        public override string PlatformType
        {
            get
            {
                // An explicit type set on the base wins; otherwise the type is derived from the
                // DeviceTypeValue entry, which must hold a numeric string, since Convert.ToInt32
                // throws on other text.
                if (string.IsNullOrEmpty(base.PlatformType))
                    return ((PfmPlatformType)PlatformObjectTypeConverter.GetPlatformType(
                    Convert.ToInt32(GetPropertyValue<string>("DeviceTypeValue")))).ToString();
                else
                    return base.PlatformType;
            }
            set
            {
                base.PlatformType = value;
            }
        }

        /// <summary>
        /// Gets or sets the BoardName
        /// </summary>
        public override string BoardName
        {
            get { return GetPropertyValue<string>("AssignmentBoardName"); }
            set { propertyMap["AssignmentBoardName"] = value; }
        }

        /// <summary>
        /// Gets or sets the IpAddress
        /// </summary>
        public override string IPAddress
        {
            get
            {
                // With no known connection the address is hidden whatever the map holds.
                if (ConnectionType == PfmInterfaceConnectionType.Invalid)
                    return string.Empty;

                string ipAddr = GetPropertyValue<string>("AssignmentNetClient");
                // only return IP-Address if it is valid/set by the platform, if it is empty or 127.0.0.1 we return string.Empty
                if (string.IsNullOrEmpty(ipAddr) || ipAddr == LocalHostClient)
                    return string.Empty;

                return ipAddr;
            }
            set { propertyMap["AssignmentNetClient"] = value; }
        }

        /// <summary>
        /// Gets or sets the PortAddress
        /// </summary>
        public override int PortAddress
        {
            // A missing or non-numeric entry yields 0, because TryParse leaves res at 0 on
            // failure; the setter stores the number as text, for example 502 as "502".
            get { int res; int.TryParse(GetPropertyValue<string>("AssignmentPortAddress"), out res); return res; }
            set { propertyMap["AssignmentPortAddress"] = value.ToString(); }
        }

        /// <summary>
        /// Gets or sets the SerialNumber
        /// </summary>
        public override string SerialNumber
        {
            get
            {
                string serialNumber = GetPropertyValue<string>("AssignmentSerialNumber");
                // A serial number of "0" is treated as unset and returned as an empty string, as
                // is a missing entry.
                if (string.IsNullOrEmpty(serialNumber) || serialNumber == UnsetValue)
                    return string.Empty;

                return serialNumber;
            }
            set { propertyMap["AssignmentSerialNumber"] = value; }
        }

        /// <summary>
        /// Gets or sets the ConnectionType
        /// </summary>
        public override PfmInterfaceConnectionType ConnectionType
        {
            get
            {
                PfmInterfaceConnectionType type = PfmInterfaceConnectionType.Invalid;
                string strType = GetPropertyValue<string>("AssignmentInterfaceConnection");
                // Enum.Parse throws when the stored text is not a member name or number of
                // PfmInterfaceConnectionType; only a missing or empty entry falls back to Invalid.
                if (!string.IsNullOrEmpty(strType))
                    type = (PfmInterfaceConnectionType)Enum.Parse(typeof(PfmInterfaceConnectionType), strType);

                return type;
            }
            set
            {
                // Both the map and the base are updated, but the getter reads only the map.
                propertyMap["AssignmentInterfaceConnection"] = value.ToString();
                base.ConnectionType = value;
            }
        }

        /// <summary>
        /// Gets or sets the AliasName
        /// </summary>
        public override string AliasName
        {
            get { return GetPropertyValue<string>("AssignmentAliasName"); }
            set
            {
                propertyMap["AssignmentAliasName"] = value;
                base.AliasName = value;
            }
        }

        /// <summary>
        /// Gets or sets the MacAddress
        /// </summary>
        public override string MACAddress
        {
            get { return GetPropertyValue<string>("AssignmentMACAddress"); }
            set
            {
                propertyMap["AssignmentMACAddress"] = value;
                base.MACAddress = value;
            }
        }

        private static readonly string UnsetValue = "0";
        private static readonly string LocalHostClient = "127.0.0.1";
        /// <summary>
        /// The GetPropertyValue
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="name">The name<see cref="string"/></param>
        /// <returns>The <see cref="T"/></returns>
        protected T GetPropertyValue<T>(string name)
        {
            if (propertyMap.ContainsKey(name))
            {
                // The stored value must already be of type T; no conversion is done, so a number
                // stored where a string is read throws an invalid cast.
                return (T)propertyMap[name];
            }
            // A missing key gives default(T), which is null for strings.
            return default(T);
        }

        /// <summary>
        /// The Clone
        /// </summary>
        /// <returns>The <see cref="object"/></returns>
        public override object Clone()
        {
            PlatformRegisterInfoPropertyMap clone = (PlatformRegisterInfoPropertyMap)base.Clone();
            if (propertyMap != null)
            {
                // The base clone would share the dictionary; copying it keeps later setter writes
                // on the clone away from the source map, though the copied values themselves stay
                // shared.
                clone.propertyMap = new Dictionary<string, object>(propertyMap);
                clone.Configuration = clone.propertyMap;
            }
            return clone;
        }
    }
    #region Extensions

    ///<summary>
    ///Defines the <see cref="ExtensionNGBase_IExtensionSubstituteAccess_ExtensionMethods" />
    ///</summary>
    public static class ExtensionNGBase_IExtensionSubstituteAccess_ExtensionMethods
    {
        /// <summary>
        /// The GetPlatformByName
        /// </summary>
        /// <param name="platformsConfig">The platformsConfig<see cref="IPlatformsConfig"/></param>
        /// <param name="platformName">The platformName<see cref="string"/></param>
        /// <returns>The <see cref="IMPPlatformConfig"/></returns>
        public static IMPPlatformConfig GetPlatformByName(
          this IPlatformsConfig platformsConfig, string platformName)
        {
            IMPPlatformConfig mpPlatformConfig = null;
            if (platformsConfig != null)
            {
                // Only configurations that also implement IPlatforms can be searched; others, and
                // a null input, give null.
                if (platformsConfig is IPlatforms)
                    mpPlatformConfig = (platformsConfig as IPlatforms).Item(platformName) as IMPPlatformConfig;
            }
            return mpPlatformConfig;
        }
    }

    #endregion
}
