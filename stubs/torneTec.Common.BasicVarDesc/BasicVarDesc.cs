// Stand-in for the host's variable description model (torneTec.Common.BasicVarDesc): descriptions, groups and rasters kept in memory.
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
        public double SamplingPeriod => Rate;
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

    public interface IVDVariableDescription
    {
        IVDRasterInfos RasterInfos { get; }
        object/*.Item*/ DeviceInfos { get; }
        object/*.MetaInformations*/ Information { get; }
        object/*as Common.BasicVarDesc.IVDVariableDescriptionGroup*/ Parent { get; }
    }

    public interface IVDVariableDescriptions : IEnumerable
    {
        int Count { get; }
        IVDVariableDescription Item(object index);
    }

    public interface IVDVariableDescriptionGroup
    {
        IVDVariableDescriptions VariableDescriptions { get; }
        object/*.Name*/ Information { get; }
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
