namespace torneTec.PlatformAdapterObjects.Substitution
{
    using System.Collections.Generic;
    using torneTec.Common.BasicVarDesc;

    /// <summary>
    /// a class representing a raster configuration
    /// a raster configuration holds a base raster and the derived rasters and their values
    /// </summary>
    public class RasterConfiguration
    {
        /// <summary>
        /// base raster of the configuration to work upon
        /// </summary>
        public SimpleRasterInfo Base { get; set; }

        /// <summary>
        /// all raster names of the configuration
        /// </summary>
        public List<string> Names { get; }

        /// <summary>
        /// the name of the configuration
        /// </summary>
        public string Name => this.Base.Name;

        /// <summary>
        /// Leaves the configuration without a base raster, so Name throws until Base is set and
        /// isValidConfiguration reports false.
        /// </summary>
        public RasterConfiguration()
        {
            this.Base = null;
            this.Names = new List<string>();
        }

        /// <summary>
        /// initialize a new instance of the <see cref="RasterConfiguration"/> class.
        /// </summary>
        /// <param name="rasters">simpleraster can be base or derived</param>
        /// <param name="names">all raster names of the configuration</param>
        public RasterConfiguration(SimpleRasterInfo rasters, List<string> names)
        {
            // With a null raster both properties stay unset: Names is then null, and hasRaster or
            // orderedNames would throw on it.
            if (rasters != null)
            {
                this.Base = rasters;
                this.Names = names;
            }
        }

        /// <summary>
        /// create a derived rastername
        /// </summary>
        /// <param name="rateValue">rate value of the raster</param>
        /// <returns>derived raster name</returns>
        public string DerivedRasterName(double rateValue)
        {
            // Derived names join the base name and the rate with an underscore, e.g. base "Task"
            // and rate 0.01 give "Task_0.01", formatted with the current culture.
            return string.Format("{0}_{1}", Name, rateValue);
        }

        /// <summary>
        /// create a consistent raster name
        /// </summary>
        /// <param name="rateValue">rate value to create a raster name</param>
        /// <returns>consistent raster name</returns>
        public string ConsistentRasterName(double rateValue)
        {
            // The raster type handed on is guessed from the rate alone, not taken from the base
            // raster.
            return torneTec.Common.VariableFramework.CoreAndRaster.EWRaster.ConsistentRasterName(Name, rateValue, RasterTypeFromRate(rateValue));
        }

        /// <summary>
        /// determine, if the configuration is complete and consistent
        /// </summary>
        /// <returns>true, if configuration contains at least a base raster</returns>
        public bool isValidConfiguration()
        {
            bool isValid = false;
            if (null != Base)
            {
                isValid = true;
            }

            return isValid;
        }

        /// <summary>
        /// is the given raster rate already in the configuration
        /// </summary>
        /// <param name="rateValue">raster rate value</param>
        /// <returns>true if already present</returns>
        public bool hasRaster(double rateValue)
        {
            // A rate counts as present if it equals the base rate exactly or if its derived name
            // is already listed.
            bool hasRaster = false;
            if (null != Base)
            {
                hasRaster = (Base.Rate == rateValue);
            }

            if (!hasRaster && null != Base)
            {
                // Matching goes through the formatted name, so rates that print the same are
                // treated as the same raster.
                string newRasterName = DerivedRasterName(rateValue);
                foreach (string name in Names)
                {
                    if (newRasterName == name)
                    {
                        hasRaster = true;
                        break;
                    }
                }
            }

            return hasRaster;
        }

        /// <summary>
        /// convert a rate value to a raster type based on the rate value not on the real raster type
        /// </summary>
        /// <param name="rateValue">raster rate value</param>
        /// <returns>raster type of the rate</returns>
        private VDRasterTypeConstants RasterTypeFromRate(double rateValue)
        {
            // Rates strictly between 1e-7 and 1 count as time rasters; zero, very small and rates
            // of 1 or more count as angle rasters.
            if (0.0000001 < rateValue && 1.0 > rateValue)
            {
                return VDRasterTypeConstants.VDRasterTypeTime;
            }
            else
            {
                return VDRasterTypeConstants.VDRasterTypeAngle;
            }
        }

        /// <summary>
        /// all raster names of the configuration sorted
        /// </summary>
        /// <returns>returns sorted raster names</returns>
        public List<string> orderedNames()
        {
            // Sorts the stored list in place, so the order of Names changes for every holder of
            // it.
            Names.Sort();
            return Names;
        }
    }
}
