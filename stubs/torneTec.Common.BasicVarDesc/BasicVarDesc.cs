// Stand-in for the host's variable description model (torneTec.Common.BasicVarDesc): descriptions, groups of
// descriptions (one part per processor), their rasters, meta information and device infos, kept in memory.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace torneTec.Common.BasicVarDesc
{
    public enum VDRasterTypeConstants
    {
        VDRasterTypeTime,
        VDRasterTypeAngle,
        VD_VARIANT_RASTER,
        VD_BLOCK_RASTER,
        dsVDDEFAULTPORTTASKRATE,
        dsVDTIMEPORTTASKRATE,
        vdRTSubstituteTask
    }

    /// <summary>A time unit as a power of ten of a second (-9 to 1) or minute, hour, day, week, month, year (2 to 7).</summary>
    public enum VDUnitTypeConstants
    {
        VDTimeUnitType = 0
    }

    public interface IVDRasterInfo
    {
        string Name { get; set; }
        string Description { get; set; }
        VDUnitTypeConstants UnitType { get; set; }
        VDRasterTypeConstants RasterType { get; set; }
        double Rate { get; set; }
        int RasterID { get; set; }
        double SamplingPeriod { get; }
        int Temporary { get; set; }
    }

    public interface RasterInfo : IVDRasterInfo
    {
    }

    public class RasterInfoClass : RasterInfo
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public VDUnitTypeConstants UnitType { get; set; }
        public VDRasterTypeConstants RasterType { get; set; }
        public double Rate { get; set; }
        public int RasterID { get; set; }
        /// <summary>The rate in seconds: a power of ten below index 2, else minute, hour, day, week, month (30 days), year (365 days).</summary>
        public double SamplingPeriod => Rate * ((int)UnitType < 2 ? System.Math.Pow(10, (int)UnitType) : new[] { 60, 3600, 86400, 604800, 2592000, 31536000 }[(int)UnitType - 2]);
        public int Temporary { get; set; }
    }

    public interface IVDRasterInfos : IEnumerable
    {
        int Count { get; }
        IVDRasterInfo Item(object index);
        void Add(RasterInfo rasterInfo);
    }

    public class RasterInfosClass : IVDRasterInfos
    {
        private readonly List<IVDRasterInfo> rasters = new List<IVDRasterInfo>();

        public int Count => rasters.Count;

        /// <summary>A raster by position or, for a string, by name (null when there is none).</summary>
        public IVDRasterInfo Item(object index)
        {
            return index is string name ? rasters.FirstOrDefault(r => r.Name == name) : rasters[(int)index];
        }

        public void Add(RasterInfo rasterInfo)
        {
            rasters.Add(rasterInfo);
        }

        public IEnumerator GetEnumerator() => rasters.GetEnumerator();
    }

    public interface IVDMetaInformation
    {
        string Name { get; }
        object Value { get; }
    }

    /// <summary>The header of a description or group: its name, option and service flags and meta information.</summary>
    public interface IVDInformation
    {
        string Name { get; }
        uint OptionsBitfield { get; }
        object ServiceFlagsBitfieldSafe { get; }
        IEnumerable<IVDMetaInformation> MetaInformations { get; }
    }

    public class VDInformationClass : IVDInformation
    {
        public string Name { get; set; }
        public uint OptionsBitfield { get; set; }
        public object ServiceFlagsBitfieldSafe { get; set; }
        public List<IVDMetaInformation> MetaInformationList { get; } = new List<IVDMetaInformation>();
        public IEnumerable<IVDMetaInformation> MetaInformations => MetaInformationList;
    }

    /// <summary>What a device writes into a description it serves.</summary>
    public interface IVDDeviceInfo
    {
        uint ServiceID { get; }
    }

    public class VDDeviceInfoClass : IVDDeviceInfo
    {
        public uint ServiceID { get; set; }
    }

    public interface IVDDeviceInfos : IEnumerable
    {
        int Count { get; }
        IVDDeviceInfo Item(int index);
    }

    public class VDDeviceInfosClass : List<IVDDeviceInfo>, IVDDeviceInfos
    {
        public IVDDeviceInfo Item(int index) => this[index];
    }

    public interface IVDVariableDescription
    {
        IVDInformation Information { get; }
        IVDRasterInfos RasterInfos { get; }
        IVDDeviceInfos DeviceInfos { get; }
        /// <summary>The group this description is a part of; null for a single description.</summary>
        object Parent { get; }
    }

    public class VariableDescriptionClass : IVDVariableDescription
    {
        public VDInformationClass InformationData { get; } = new VDInformationClass();
        public IVDInformation Information => InformationData;
        public RasterInfosClass Rasters { get; } = new RasterInfosClass();
        public IVDRasterInfos RasterInfos => Rasters;
        public VDDeviceInfosClass DeviceInfoList { get; } = new VDDeviceInfosClass();
        public IVDDeviceInfos DeviceInfos => DeviceInfoList;
        public object Parent { get; set; }
    }

    public interface IVDVariableDescriptions : IEnumerable
    {
        int Count { get; }
        IVDVariableDescription Item(object index);
    }

    public class VariableDescriptionsClass : List<IVDVariableDescription>, IVDVariableDescriptions
    {
        /// <summary>A part by position or, for a string, by name (null when there is none).</summary>
        public IVDVariableDescription Item(object index)
        {
            return index is string name ? this.FirstOrDefault(d => d.Information.Name == name) : this[(int)index];
        }
    }

    public interface IVDVariableDescriptionGroup
    {
        IVDInformation Information { get; }
        IVDVariableDescriptions VariableDescriptions { get; }
    }

    /// <summary>A description made of parts, one per processor; it is a description of its own as well.</summary>
    public class VariableDescriptionGroupClass : IVDVariableDescriptionGroup, IVDVariableDescription
    {
        public IVDRasterInfos RasterInfos { get; } = new RasterInfosClass();
        public IVDDeviceInfos DeviceInfos { get; } = new VDDeviceInfosClass();
        public object Parent => null;

        public VDInformationClass InformationData { get; } = new VDInformationClass();
        public IVDInformation Information => InformationData;
        public VariableDescriptionsClass Parts { get; } = new VariableDescriptionsClass();
        public IVDVariableDescriptions VariableDescriptions => Parts;

        /// <summary>Adds a part and makes this group its parent.</summary>
        public void Add(VariableDescriptionClass part)
        {
            part.Parent = this;
            Parts.Add(part);
        }
    }

    public interface IVDVariable
    {
        string Name { get; }
    }

    public class VDVariableClass : IVDVariable
    {
        public string Name { get; set; }
    }

    public interface IVDCurve : IVDVariable
    {
        object XAxis { get; }
        object FunctionValues { get; }
    }

    public interface IVDMap : IVDCurve
    {
        object YAxis { get; }
    }
}
