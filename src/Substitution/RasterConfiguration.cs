/*
 * Pairs one raster with the members that support it, exposing the raster's type, name and rate
 * scaled by its unit type, and calling it a group when more than one member supports it.
 */
using torneTec.Common.BasicVarDesc;
using System;
using System.Collections.Generic;

namespace torneTec.PlatformAdapterObjects.Substitution
{
    public class RasterConfiguration
    {
        /// <summary>
        /// Seconds per unit for unit-type values 2 to 7: minute, hour, day, week, 30 days and 365
        /// days; the first two entries are not read.
        /// </summary>
        static double[] timeFactors = { 0, 0, 60, 3600, 86400, 604800, 2592000, 31536000 };

        private SimpleRasterInfo rasterInfo;
        private List<string> supportingMembers = new List<string>();
        public RasterConfiguration()
        {
        }
        /// <summary>
        /// Copies the given names into its own list, so later changes to the caller's list are not
        /// seen here.
        /// </summary>
        public RasterConfiguration(SimpleRasterInfo rasterInfo, List<string> supportingMembers)
        {
            this.rasterInfo = rasterInfo;
            this.supportingMembers.AddRange(supportingMembers);
        }
        public VDRasterTypeConstants Capabilities
        {
            get
            {
                return rasterInfo.RasterType;
            }
        }
        public string Name
        {
            get
            {
                return rasterInfo.Name;
            }
        }
        private double getUnitTypeFactor(VDUnitTypeConstants unitType)
        {
            double result = 1;
            int index = (int)unitType;
            // Values -9 to 1 are powers of ten, e.g. -3 gives 0.001 so a raster rate of 5 becomes
            // 0.005; anything outside -9 to 7 gives 0 and thus a Rate of 0.
            if(-9 <= index && 1 >= index)
            {
                result = System.Math.Pow(10.0, index);
            }
            else if (2 <= index && 7 >= index)
            {
                result = timeFactors[index];
            }
            else
            {
                result = 0;
            }
            return result;
        }
        public double Rate
        {
            get
            {
                return rasterInfo.Rate * getUnitTypeFactor(rasterInfo.UnitType);
            }
        }

        public bool isGroup
        {
            get
            {
                return 1 < supportingMembers.Count;
            }
        }

        public List<string> SupportingMembers
        {
            get
            {
                return supportingMembers;
            }
            set
            {
                supportingMembers = value;
            }
        }
    }
}
