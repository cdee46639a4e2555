/*
 * Makes every member of a variable description group carry the same set of variant and block
 * rasters by adding temporary placeholder rasters. PerformSubstitution first walks every member's
 * raster infos through the CollectRelevantRasters overloads. Each raster name is sorted into
 * MPRasters (present in every member, or not variant or block) or UnsuitableRasters (a
 * non-temporary variant or block raster that some member lacks). It then picks the common variant
 * raster with the smallest sampling period. Into each member missing an unsuitable raster, it
 * inserts a copy of that raster renamed to the missing name and flagged temporary. Both
 * dictionaries keep their entries between calls until Reset clears them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using torneTec.Common.BasicVarDesc;

namespace torneTec.PlatformAdapterObjects
{
    public class RasterSubstitutionProcessor
    {
        /// <summary>
        /// Rasters keyed by name that need no substitution; also the pool from which the fastest
        /// common variant raster is chosen. A name already here is skipped by later collection.
        /// </summary>
        private Dictionary<string, IVDRasterInfo> mpDaqRasters;

        private IVDVariableDescriptionGroup theVariableDescriptionGroup;

        /// <summary>
        /// Variant or block rasters keyed by name that at least one member lacks; each becomes a
        /// placeholder in the members that lack it. A later occurrence of the same name overwrites
        /// the entry.
        /// </summary>
        private Dictionary<string, IVDRasterInfo> unsuitableRasters;

        # region constructor

        public RasterSubstitutionProcessor(IVDVariableDescriptionGroup variableDescriptionGroup)
        {
            mpDaqRasters = new Dictionary<string, IVDRasterInfo>();
            unsuitableRasters = new Dictionary<string, IVDRasterInfo>();

            // Every collection, suitability check and substitution reads its members from this
            // group.
            theVariableDescriptionGroup = variableDescriptionGroup;

        } 

        # endregion

        # region public method

        /// <summary>
        /// Without this, names kept from an earlier PerformSubstitution stay in MPRasters and are
        /// skipped on the next collection, so the result would rest on the earlier state of the
        /// group.
        /// </summary>
        public void Reset()
        {
            mpDaqRasters.Clear();
            unsuitableRasters.Clear(); 
        }

        # endregion

        # region propery

        public Dictionary<string, IVDRasterInfo> MPRasters
        {
            get { return mpDaqRasters; }
        }

        public Dictionary<string, IVDRasterInfo> UnsuitableRasters
        {
            get { return  unsuitableRasters; }
        }

        # endregion

        # region public method

        /// <summary>
        /// Collecting must come first, because the fastest common raster is read from mpDaqRasters
        /// and the set of rasters to substitute is read from unsuitableRasters.
        /// </summary>
        public void PerformSubstitution()
        {
            CollectRelevantRasters(theVariableDescriptionGroup);

            string fastestCommonRasterName = GetFastestCommonRasterName();

            // An empty name means no variant raster in MPRasters exists in every member, so there
            // is no template and nothing is added, even when UnsuitableRasters has entries.
            if ("" != fastestCommonRasterName)
            {                               
                // Looked up in the first member that needs a placeholder, then reused as the
                // template for all later members.
                IVDRasterInfo theFastestCommonSubVariableDescriptionRaster = null;                

                foreach (IVDVariableDescription iter in theVariableDescriptionGroup.VariableDescriptions)
                {
                    IVDRasterInfos theSubVdRasterInfos = iter.RasterInfos;

                    // A member without raster infos receives no placeholders.
                    if (null != theSubVdRasterInfos)
                    {                        
                        foreach (KeyValuePair<string, IVDRasterInfo> unsuitable in unsuitableRasters)
                        {
                            if (VDRasterTypeConstants.VD_VARIANT_RASTER == unsuitable.Value.RasterType ||
                                VDRasterTypeConstants.VD_BLOCK_RASTER == unsuitable.Value.RasterType)
                            {
                                // A member that already has a raster of this name keeps it; only
                                // members lacking it get a placeholder. Example: raster B exists
                                // in members 1 and 3 of three, so only member 2 receives one.
                                if (!theSubVdRasterInfos.Contains(unsuitable.Key))
                                {
                                    IVDRasterInfo addedInfo = new RasterInfoClass();
                                    if (null == theFastestCommonSubVariableDescriptionRaster)
                                    {                                        
                                        // Found by name; GetFastestCommonRasterName only returns a
                                        // name that IsRasterInAllSubVariableDescriptions confirmed
                                        // in every member.
                                        theFastestCommonSubVariableDescriptionRaster = theSubVdRasterInfos.Item(fastestCommonRasterName);                                        
                                    }

                                    if (null != addedInfo)
                                    {
                                        theFastestCommonSubVariableDescriptionRaster.CopyProperties(addedInfo);
                                        // CopyProperties also copies the template's name, so the
                                        // name is set after it; the temporary flag makes
                                        // CollectRelevantRasters ignore this placeholder on any
                                        // later pass.
                                        addedInfo.Temporary = 1;
                                        addedInfo.Name = unsuitable.Key;
                                        // The cast yields null when addedInfo is not a
                                        // torneTec.Common.BasicVarDesc.RasterInfo.
                                        theSubVdRasterInfos.Add(addedInfo as torneTec.Common.BasicVarDesc.RasterInfo);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        # endregion

        # region private method

        private void CollectRelevantRasters(IVDVariableDescriptionGroup variableDesciptionGroup)
        {
            // The loop bound comes from the field while items come from the parameter; the only
            // caller passes the field, so both refer to the same group.
            for (int subVDindex = 0; subVDindex < theVariableDescriptionGroup.VariableDescriptions.Count; subVDindex++)
            {
                IVDVariableDescription aSubVariableDescription = variableDesciptionGroup.VariableDescriptions.Item(subVDindex);
                if (null != aSubVariableDescription)
                {
                    CollectRelevantRasters(aSubVariableDescription);
                }
            }
        }

        private void CollectRelevantRasters(IVDVariableDescription variableDesciption)
        {
            IVDRasterInfos theAllRasters = variableDesciption.RasterInfos;
            if (null != theAllRasters)
            {
                CollectRelevantRasters(theAllRasters);
            }
        }

        private void CollectRelevantRasters(IVDRasterInfos rasters)
        {
            for (int rasterIndex = 0; rasterIndex < rasters.Count; rasterIndex++)
            {
                IVDRasterInfo tempRasterInfo = rasters.Item(rasterIndex);
                if (null != tempRasterInfo)
                {
                    CollectRelevantRasters(tempRasterInfo);
                }
            }
        }

        /// <summary>
        /// Temporary variant or block rasters, such as earlier placeholders, are ignored. A block
        /// raster goes to MPRasters only if every member has its name; any other raster goes
        /// through IsRasterSuitable. Only MPRasters is checked for an earlier entry, so a name
        /// classified unsuitable is evaluated again on each occurrence.
        /// </summary>
        private void CollectRelevantRasters(IVDRasterInfo raster)
        {
            string rasterName = raster.Name;
            if (!mpDaqRasters.Keys.Contains(rasterName))
            {
                if (!(IsRasterTemporary(raster) && (VDRasterTypeConstants.VD_VARIANT_RASTER == raster.RasterType ||
                  VDRasterTypeConstants.VD_BLOCK_RASTER == raster.RasterType)))
                {
                    if (VDRasterTypeConstants.VD_BLOCK_RASTER == raster.RasterType)
                    {
                        if (IsRasterInAllSubVariableDescriptions(raster))
                        {
                            mpDaqRasters[rasterName] = raster;
                        }
                        else
                        {
                            unsuitableRasters[rasterName] = raster;
                        }
                    }
                    else
                    {
                        if (IsRasterSuitable(raster))
                        {
                            mpDaqRasters[rasterName] = raster;
                        }
                        else
                        {
                            unsuitableRasters[rasterName] = raster;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only a non-temporary variant or block raster can fail; every other raster is suitable.
        /// It fails when fewer members than the group count hold its name, so 2 of 3 members gives
        /// false.
        /// </summary>
        private bool IsRasterSuitable(IVDRasterInfo theRaster)
        {
            bool retVal = true;
            if (0 == theRaster.Temporary && (VDRasterTypeConstants.VD_VARIANT_RASTER == theRaster.RasterType ||
                VDRasterTypeConstants.VD_BLOCK_RASTER == theRaster.RasterType))
            {
                List<IVDRasterInfo> rasterFromEachSubVariableDescription = GetRasterFromEachSubVariableDescription(theRaster.Name);
                if (rasterFromEachSubVariableDescription.Count != theVariableDescriptionGroup.VariableDescriptions.Count)
                {
                    retVal = false;
                }
            }
            return retVal;
        }

        /// <summary>
        /// One entry per member that has a raster of this name, taking only the first match, so the
        /// count equals the number of members holding the name.
        /// </summary>
        private List<IVDRasterInfo> GetRasterFromEachSubVariableDescription(string theRasterName)
        {
            List<IVDRasterInfo> retVal = new List<IVDRasterInfo>();
            foreach (IVDVariableDescription aSubVariableDescription in theVariableDescriptionGroup.VariableDescriptions)
            {
                IVDRasterInfo aRaster = GetRasterInfo(theRasterName, aSubVariableDescription);
                if (null != aRaster)
                {
                    retVal.Add(aRaster);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Collects, per member, the rasters whose sampling period equals the given value; each
        /// member contributes one array, empty when nothing matches.
        /// </summary>
        private List<IVDRasterInfo[]> GetRasterFromEachSubVariableDescription(double theRasterRate)
        {
            List<IVDRasterInfo[]> retVal = new List<IVDRasterInfo[]>();
            foreach (IVDVariableDescription aSubVariableDescription in theVariableDescriptionGroup.VariableDescriptions)
            {
                IVDRasterInfo[] aRaster = GetRasterInfo(theRasterRate, aSubVariableDescription);
                if (null != aRaster)
                {
                    retVal.Add(aRaster);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns the first raster with an exactly equal name, or null when the member has no
        /// raster infos or no match.
        /// </summary>
        private IVDRasterInfo GetRasterInfo(string rasterName, IVDVariableDescription theVariableDescription)
        {
            IVDRasterInfo retVal = null;
            IVDRasterInfos theRasterInfos = theVariableDescription.RasterInfos;
            if (null != theRasterInfos)
            {
                foreach (IVDRasterInfo theRasterInfo in theRasterInfos)
                {
                    if (rasterName == theRasterInfo.Name)
                    {
                        retVal = theRasterInfo;
                        break;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Stops at the first raster whose SamplingPeriod equals rasterRate by exact double
        /// comparison, so the array holds zero or one element.
        /// </summary>
        private IVDRasterInfo[] GetRasterInfo(double rasterRate, IVDVariableDescription theVariableDescription)
        {
            List<IVDRasterInfo> matchedRasters = new List<IVDRasterInfo>();
            IVDRasterInfos theRasterInfos = theVariableDescription.RasterInfos;
            if (null != theRasterInfos)
            {
                foreach (IVDRasterInfo theRasterInfo in theRasterInfos)
                {
                    if (rasterRate == theRasterInfo.SamplingPeriod)
                    {
                        matchedRasters.Add(theRasterInfo);
                        break;
                    }
                }
            }

            return matchedRasters.ToArray();
        }

        private bool IsRasterTemporary(IVDRasterInfo raster)
        {            
            // Only the value 1 counts as temporary; placeholders made by PerformSubstitution are
            // set to 1.
            return (1 == raster.Temporary);
        }

        /// <summary>
        /// Stops at the first member without a raster of this name. A group with no members yields
        /// true.
        /// </summary>
        private bool IsRasterInAllSubVariableDescriptions(IVDRasterInfo theRaster)
        {
            bool retVal = true;

            foreach (IVDVariableDescription anIVDVariableDescription in theVariableDescriptionGroup.VariableDescriptions)
            {                
                bool rasterFound = false;
                // A member without raster infos is treated as lacking the raster.
                if (null != anIVDVariableDescription.RasterInfos)
                {
                    foreach (IVDRasterInfo anIVDRasterInfo in anIVDVariableDescription.RasterInfos)
                    {
                        if (anIVDRasterInfo.Name == theRaster.Name)
                        {
                            rasterFound = true;
                            break;
                        }
                    }
                }

                if (!rasterFound)
                {
                    retVal = false;
                    break;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Picks, among MPRasters entries, the variant raster with the smallest SamplingPeriod that
        /// every member holds; block and other raster types are never chosen. The strict comparison
        /// keeps the first raster found on a tie. Example: common variant rasters with periods 0.01
        /// and 0.1 give the 0.01 one. Returns an empty string when none qualifies.
        /// </summary>
        private string GetFastestCommonRasterName()
        {
            string fastestRasterName = "";
            
            if (0 < mpDaqRasters.Count)
            {
                double samplingPeriod = double.MaxValue;
                IVDRasterInfo fastestRasterInfo = null;
               
                foreach (IVDRasterInfo dictValue in mpDaqRasters.Values)
                {
                    double currentSamplingPeriod = dictValue.SamplingPeriod;
                    if (currentSamplingPeriod < samplingPeriod && VDRasterTypeConstants.VD_VARIANT_RASTER == dictValue.RasterType
                        && IsRasterInAllSubVariableDescriptions(dictValue))
                    {
                        samplingPeriod = currentSamplingPeriod;
                        fastestRasterInfo = dictValue;
                    }
                }

                if (null != fastestRasterInfo)
                {
                    fastestRasterName = fastestRasterInfo.Name;
                }                
            }

            return fastestRasterName;
        }

        # endregion
    }

    public static class RasterSubstitutionProcessorExtension
    {
        /// <summary>
        /// Linear search by exact, case-sensitive name; an empty collection gives false.
        /// </summary>
        public static bool Contains(this IVDRasterInfos rasterInfos, string rasterName)
        {
            bool retVal = false;

            foreach (IVDRasterInfo rasterInfo in rasterInfos)
            {
                if (rasterName == rasterInfo.Name)
                {
                    retVal = true;
                    break;
                }
            }

            return retVal;
        }        

        /// <summary>
        /// Copies name, description, unit type, raster type, rate and raster ID onto the target;
        /// Temporary is not copied, so the caller sets it separately.
        /// </summary>
        public static void CopyProperties(this IVDRasterInfo originalRasterInfo, IVDRasterInfo newRasterInfo)
        {
            newRasterInfo.Name = originalRasterInfo.Name;
            newRasterInfo.Description = originalRasterInfo.Description;
            newRasterInfo.UnitType = originalRasterInfo.UnitType;
            newRasterInfo.RasterType = originalRasterInfo.RasterType;
            newRasterInfo.Rate = originalRasterInfo.Rate;
            newRasterInfo.RasterID = originalRasterInfo.RasterID;
        }        
    }

    /// <summary>
    /// Treats two raster infos as equal when their names match. The hash is taken from the name and
    /// is 0 for a null object or null name, so equal names always share a hash.
    /// </summary>
    class RasterInfoComparer : IEqualityComparer<IVDRasterInfo>
    {

        public bool Equals(IVDRasterInfo x, IVDRasterInfo y)
        {
            bool returnValue = false;
            if (x.Name == y.Name)
            {
                returnValue = true;
            }

            return returnValue;
        }

        public int GetHashCode(IVDRasterInfo obj)
        {
            int hashCode = 0;
            if (Object.ReferenceEquals(obj, null))
            {
                hashCode = 0;
            }
            else if (obj.Name != null)
            {
                hashCode = obj.Name.GetHashCode();
            }
            return hashCode;
        }
    }
}
