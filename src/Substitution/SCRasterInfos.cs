namespace torneTec.PlatformAdapterObjects.Substitution
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using torneTec.Common.BasicVarDesc;

    /// <summary>
    /// extends rate sorted list of simple raster infos by some useful raster related functionality
    /// </summary>
    public class SCRasterInfos : List<SimpleRasterInfo>, IEquatable<SCRasterInfos>
    {
        /// <summary>
        /// intialize a new instance of the <see cref="SCRasterInfos"/> class.
        /// </summary>
        public SCRasterInfos()
        {
        }

        /// <summary>
        /// initialize a new instance of the <see cref="SCRasterInfos"/> class.
        /// (copy constructor)
        /// </summary>
        /// <param name="other">instance to copy</param>
        public SCRasterInfos(SCRasterInfos other)
        {
            // Deep copy: every element is cloned, so changing the copy leaves the source rasters
            // untouched.
            foreach (var rasterInfo in other)
            {
                Add(new SimpleRasterInfo(rasterInfo));
            }
        }

        /// <summary>
        /// initialize a new instance of the <see cref="SCRasterInfos"/> class.
        /// </summary>
        /// <param name="other">rasters of a different collection</param>
        public SCRasterInfos(IEnumerable<SimpleRasterInfo> other)
        {
            foreach (var rasterInfo in other)
            {
                Add(new SimpleRasterInfo(rasterInfo));
            }
        }

        /// <summary>
        /// substitute raster if supported
        /// </summary>
        /// <param name="other">other raster (maybe base raster)</param>
        /// <returns>new instance if substitutable, else empty instance</returns>
        public SimpleRasterInfo similarTo(SimpleRasterInfo other)
        {
            SimpleRasterInfo rasterInfo = null;

            // IndexOf uses Equals, so a match needs the same rate and name, not the same instance.
            int index = IndexOf(other);
            if (-1 != index)
            {
                rasterInfo = new SimpleRasterInfo(this[index]);
            }

            return rasterInfo;
        }

        /// <summary>
        /// remove values from list if in other are the same base raster infos
        /// </summary>
        /// <param name="other">removes rasters if 'similar'</param>
        /// <returns>new instance according to the operator</returns>
        public SCRasterInfos minus(SCRasterInfos other)
        {
            // Except also drops duplicates within this list, since it yields distinct elements
            // only.
            return new SCRasterInfos(this.Except(other));
        }

        /// <summary>
        /// remove values from list if in other are the same base raster infos
        /// </summary>
        /// <param name="other">removes rasters if 'similar'</param>
        /// <param name="comp">equality comparer to determine sameness</param>
        /// <returns>new instance according to the operator</returns>
        public SCRasterInfos minus(SCRasterInfos other, IEqualityComparer<SimpleRasterInfo> comp)
        {
            return new SCRasterInfos(this.Except(other, comp));
        }

        /// <summary>
        /// get raster with highest frequency
        /// </summary>
        /// <returns>null if no async rasters</returns>
        public SimpleRasterInfo Fastest()
        {
            // Scanning for the smallest non-zero rate value; rate-0 rasters are skipped, and an
            // empty or all-zero list returns null.
            SCRasterInfos.Enumerator it = GetEnumerator();

            double maxRate = double.MaxValue;

            SimpleRasterInfo maxRaster = null;
            while (it.MoveNext())
            {
                // Strict less-than keeps the first raster when rates tie.
                if (0.0 != it.Current.Rate && it.Current.Rate < maxRate)
                {
                    maxRate = it.Current.Rate;
                    maxRaster = it.Current;
                }
            }

            return maxRaster;
        }

        /// <summary>
        /// all raster infos of raster type synchronous
        /// </summary>
        /// <returns>list of all synchronous raster infos</returns>
        public SCRasterInfos WithoutAsync()
        {
            // Keeps only time rasters; angle rasters are dropped as well as asynchronous ones.
            return new SCRasterInfos(this.Where(cur =>
            {
                return VDRasterTypeConstants.VDRasterTypeTime == cur.RasterType;
            }));
        }

        /// <summary>
        /// substitute raster if it is not inside
        /// </summary>
        /// <param name="rasterToSubstitute">raster to substitute</param>
        /// <param name="substitutionBase">base raster</param>
        /// <returns>null if substitution could not be created</returns>
        public SimpleRasterInfo substitute(SimpleRasterInfo rasterToSubstitute, SimpleRasterInfo substitutionBase)
        {
            // Substitute takes every property but the name from the matching local raster and is
            // flagged not to be substituted again.
            SimpleRasterInfo localSubstitution = similarTo(substitutionBase);
            if (null != localSubstitution)
            {
                return new SimpleRasterInfo(rasterToSubstitute.Name, localSubstitution.ServiceId, localSubstitution.Rate, localSubstitution.Description, localSubstitution.RasterType, localSubstitution.UnitType, true)
                {
                    Substituted = true,
                };
            }

            return null;
        }

        /// <summary>
        /// substitute rastertosubstitute as 'similar' raster,
        /// but rastertosubstitute does not exist in the available raster, so the bigger step is used to create a derived raster
        /// </summary>
        /// <param name="rasterToSubstitute">raster to substitute</param>
        /// <returns>substitution if possible</returns>
        public SimpleRasterInfo substitute(SimpleRasterInfo rasterToSubstitute)
        {
            SimpleRasterInfo rasterInfo = null;

            // Sorting a copy keeps the order of this list unchanged.
            SCRasterInfos ordered = new SCRasterInfos(this);

            Comparison<SimpleRasterInfo> comparer = delegate(SimpleRasterInfo lhs, SimpleRasterInfo rhs)
                                                    {
                                                        return lhs.Rate.CompareTo(rhs.Rate);
                                                    };

            // Ascending rate order makes the first match the smallest compatible rate.
            ordered.Sort(comparer);

            foreach (SimpleRasterInfo rasterOfOtherTask in ordered)
            {
                // A raster with rate 0 in the list never passes the test.
                if (rasterToSubstitute.isSubstitutable(rasterOfOtherTask))
                {
                    rasterInfo = new SimpleRasterInfo(rasterToSubstitute.Name, rasterOfOtherTask.ServiceId, rasterOfOtherTask.Rate, rasterOfOtherTask.Description, rasterOfOtherTask.RasterType, rasterOfOtherTask.UnitType, true);
                    break;
                }
            }

            return rasterInfo;
        }

        /// <summary>
        /// get all rates of the set
        /// </summary>
        /// <returns>enumeration of rates</returns>
        public IEnumerable<double> Rates()
        {
            // Duplicate rates are reported once; the set order is not a sorted order.
            HashSet<double> set = new HashSet<double>();
            foreach (SimpleRasterInfo o in this)
            {
                set.Add(o.Rate);
            }

            return set;
        }

        /// <summary>
        /// all raster of the package with the given predicate for raster
        /// </summary>
        /// <param name="pred">derive a raster of base apckage</param>
        /// <returns>enumeration of rasters</returns>
        public IEnumerable<string> Names(Func<SimpleRasterInfo, bool> pred)
        {
            HashSet<string> set = new HashSet<string>();
            foreach (SimpleRasterInfo o in this)
            {
                if (pred(o))
                {
                    set.Add(o.Name);
                }
            }

            return set;
        }

        /// <summary>
        /// get all basic raster names in the infos
        /// </summary>
        /// <returns>all raster names</returns>
        public IEnumerable<string> Names()
        {
            return Names(x => true);
        }

        /// <summary>
        /// subset based on rate value
        /// </summary>
        /// <param name="rate">value to compare against</param>
        /// <returns>raster instances with the specified rate</returns>
        public SCRasterInfos WithRate(double rate)
        {
            return new SCRasterInfos(this.Where(currentRaster =>
            {
                return rate == currentRaster.Rate;
            }));
        }

        /// <summary>
        /// subset based on rastername
        /// </summary>
        /// <param name="name">value to compare against, case sensitive</param>
        /// <returns>raster instances with the specified name</returns>
        public SCRasterInfos WithName(string name)
        {
            return new SCRasterInfos(this.Where(x => name == x.Name));
        }

        /// <summary>
        /// Compare two list instances
        /// </summary>
        /// <param name="other">to compare with</param>
        /// <returns>true if equal</returns>
        public bool Equals(SCRasterInfos other)
        {
            if (null == other)
            {
                return false;
            }

            if (this == other)
            {
                return true;
            }

            // Checks that both lists have the same count and every element of this list is in
            // other.
            return this.Count == other.Count && this.All(x => other.Contains(x)) && other.All(x => this.Contains(x));
        }

        /// <summary>
        /// Gets the <see cref="SimpleRasterInfo"/> with the specified name.
        /// </summary>
        /// <value>
        /// The <see cref="SimpleRasterInfo"/>.
        /// </value>
        /// <param name="name">raster name without rate suffix</param>
        /// <returns>raster info instance for specified name</returns>
        public SimpleRasterInfo this[string name]
        {
            get
            {
                // Returns null if no raster has the name; a null name throws.
                return Find((SimpleRasterInfo x) => name.CompareTo(x.Name) == 0);
            }
        }

        /// <summary>
        /// Unambiguous instance, as soon as we have a time hierarchy raster has to rename and hence to split time
        /// </summary>
        /// <returns>unambiguous version</returns>
        public SCRasterInfos Unambiguous()
        {
            SCRasterInfos uambiguousRasterInfos = new SCRasterInfos();

            foreach (var rasterInfo in this)
            {
                // Renaming with the rate suffix keeps rasters of the same name but different rates
                // apart; the old name is kept in OriginalName.
                SimpleRasterInfo info = new SimpleRasterInfo(rasterInfo.UniqueName(), rasterInfo.ServiceId, rasterInfo.Rate, rasterInfo.Description, rasterInfo.RasterType, rasterInfo.UnitType, false);
                info.OriginalName = rasterInfo.Name;
                uambiguousRasterInfos.Add(info);
            }

            return uambiguousRasterInfos;
        }

        /// <summary>
        /// Determine if base name string does already exist
        /// </summary>
        /// <param name="name">base  name as string</param>
        /// <returns>true if found</returns>
        public bool Contains(string name)
        {
            return this.Any((SimpleRasterInfo x) => x.Name == name);
        }

        /// <summary>
        /// Gets the task infos.
        /// </summary>
        /// <returns>all task infos</returns>
        public TaskInfos TaskInfos()
        {
            TaskInfos infos = new TaskInfos();

            foreach (var current in this)
            {
                infos.Add(new TaskInfo(current.ServiceId, current.Rate));
            }

            return infos;
        }

        /// <summary>
        /// Determines whether the [is rate available] [the specified rate].
        /// </summary>
        /// <param name="rate">The rate.</param>
        /// <returns>
        /// true if rate is there
        /// </returns>
        public bool isRateAvailable(double rate)
        {
            return 0 < this.Count((rasterInfo) =>
            {
                return rate == rasterInfo.Rate;
            });
        }

        /// <summary>
        /// Determines whether [is rate substitutable] [the specified rate].
        /// </summary>
        /// <param name="rate">The rate.</param>
        /// <returns>true if the rate is substitutable</returns>
        public bool isRateSubstitutable(double rate)
        {
            // The raster already running exactly this rate does not count as a substitute.
            return this.Any(cur => cur.Rate != rate && cur.canSubstitute(rate) && !cur.Substituted);
        }

        /// <summary>
        /// Gets the substitution base.
        /// </summary>
        /// <param name="rate">The rate.</param>
        /// <returns>raster for substitution</returns>
        public SimpleRasterInfo getSubstitutionBase(double rate)
        {
            // Throws if no raster qualifies, so check isRateSubstitutable first; list order
            // decides among several candidates.
            return this.First(cur => cur.canSubstitute(rate) && !cur.Substituted);
        }
    }
}
