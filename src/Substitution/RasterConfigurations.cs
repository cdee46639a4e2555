/*
 * Builds one raster configuration per raster name in a multicore raster set. For each name,
 * createInternal takes the subset that WithName returns, picks a base raster from its non-empty
 * entries and stores the keys of entries containing the name as the configuration's names. The
 * constructor and the MCRasterInfos setter both go through createInternal, and Contains finds
 * configurations by their base raster's name.
 */
namespace torneTec.PlatformAdapterObjects.Substitution
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// class collecting PHSRasterConfigurations
    /// </summary>
    public class RasterConfigurations : List<RasterConfiguration>
    {
        /// <summary>
        /// initialize a new instance of the <see cref="RasterConfigurations"/> class.
        /// </summary>
        public RasterConfigurations()
        {
        }

        /// <summary>
        /// initialize a new instance of the <see cref="RasterConfigurations"/> class.<br/>
        /// This converts a MCRasterInfo into a PHSRasterConfiguration
        /// </summary>
        /// <param name="mcRasterInfos">MCRaster infos</param>
        public RasterConfigurations(MCRasterInfos mcRasterInfos)
        {
            createInternal(mcRasterInfos);
        }

        /// <summary>
        /// set the multicore raster informations
        /// </summary>
        public MCRasterInfos MCRasterInfos
        {
            // Existing configurations are kept, so each assignment appends configurations for the
            // new set.
            set => createInternal(value);
        }

        /// <summary>
        /// is a raster name already present
        /// </summary>
        /// <param name="name">raster name without rate as suffix</param>
        /// <returns>true if found</returns>
        public bool Contains(string name)
        {
            foreach (var rasterToCheck in this)
            {
                // Name reads Base.Name; createInternal adds only configurations with a non-null
                // base.
                if (rasterToCheck.Name == name)
                {
                    return true;
                }
            }

            return false;
        }

        private void createInternal(MCRasterInfos mcRasterInfos)
        {
            if (null != mcRasterInfos)
            {
                foreach (string rasterName in mcRasterInfos.AllRasterNames())
                {
                    MCRasterInfos related = mcRasterInfos.WithName(rasterName);

                    // Entries with empty raster lists are ignored; if none has rasters, no
                    // configuration is made for this name.
                    int nrRasterAvail = related.Count(x => 0 < x.Value.Count);

                    // Deferred query: it runs when the list is built for the configuration, giving
                    // the keys whose raster list holds a raster with this exact name.
                    IEnumerable<string> corepackets = from pair in related where pair.Value.Contains(rasterName) select pair.Key;

                    if (0 < nrRasterAvail)
                    {
                        SimpleRasterInfo baseRaster = null;
                        IEnumerable<KeyValuePair<string, SCRasterInfos>> availableRasterInfos = related.Where(x => 0 < x.Value.Count);
                        // A zero-rate first raster takes priority, and the first such entry in
                        // enumeration order supplies the base.
                        if (availableRasterInfos.Any(x => 0 == x.Value.First().Rate))
                        {
                            IEnumerable<KeyValuePair<string, SCRasterInfos>> rastersWithZeroRate = availableRasterInfos.Where(x => 0 == x.Value.First().Rate);

                            if (null != rastersWithZeroRate && 0 < rastersWithZeroRate.Count())
                            {
                                KeyValuePair<string, SCRasterInfos> firstPair = rastersWithZeroRate.FirstOrDefault();
                                if (null != firstPair.Key && null != firstPair.Value)
                                {
                                    baseRaster = firstPair.Value.FirstOrDefault();
                                }
                            }
                        }
                        else
                        {
                            // Orders entries by their first raster's rate, largest first; e.g.
                            // first rates 0.005 and 0.01 give the 0.01 raster as base. OrderBy
                            // keeps ties in order and Reverse flips them, so among equal rates the
                            // later entry wins.
                            IEnumerable<KeyValuePair<string, SCRasterInfos>> orderedByRate = availableRasterInfos.OrderBy(x => (x.Value.Count > 0) ? x.Value.First().Rate : 0.0).Reverse();

                            if (null != orderedByRate && 0 < orderedByRate.Count())
                            {
                                KeyValuePair<string, SCRasterInfos> firstPair = orderedByRate.FirstOrDefault();
                                if (null != firstPair.Key && null != firstPair.Value)
                                {
                                    baseRaster = firstPair.Value.FirstOrDefault();
                                }
                            }
                        }

                        if (null != baseRaster)
                        {
                            // Keys are copied into a new list, so the configuration's Names do not
                            // depend on the query.
                            RasterConfiguration rasterConfiguration = new RasterConfiguration(baseRaster, new List<string>(corepackets));
                            Add(rasterConfiguration);
                        }
                    }
                }
            }
        }
    }
}
