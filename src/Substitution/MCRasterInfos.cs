/*
 * Holds, per member key, that member's set of rasters and combines those sets across all members.
 * It provides intersections, differences and unions by member, and finds the rasters present on
 * every member or only on some. It also builds a shared "Common[...]" raster per rate, and
 * substitutes from each member's task infos for rasters that some members lack. Many operations
 * build a new MCRasterInfos that keeps every key of this one, often pre-filled with empty sets so
 * later indexing by key cannot miss. CommonByRate and addCommonByRate change this instance's
 * rasters in place, while withSubstitutes collects its changes in a copy.
 */
using torneTec.Common.BasicVarDesc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
namespace torneTec.PlatformAdapterObjects.Substitution
{
    /// <summary>
    /// Keys name members and each value is that member's SCRasterInfos; indexing a missing key
    /// throws KeyNotFoundException, as for any Dictionary.
    /// </summary>
    public class MCRasterInfos : System.Collections.Generic.Dictionary<string, SCRasterInfos>, System.IEquatable<MCRasterInfos>
    {
        public MCRasterInfos() { }
        /// <summary>
        /// Each entry becomes a new SCRasterInfos built from the other instance's value, so the set
        /// objects are not the ones held by other.
        /// </summary>
        public MCRasterInfos(MCRasterInfos other)
        {
            foreach (KeyValuePair<string, SCRasterInfos> r in other)
            {
                this.Add(r.Key, new SCRasterInfos(r.Value));
            }
        }
        /// <summary>
        /// Accepts any key/value sequence, such as a filtered view of another instance; a repeated
        /// key makes Add throw ArgumentException.
        /// </summary>
        public MCRasterInfos(System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, SCRasterInfos>> other)
        {
            foreach (System.Collections.Generic.KeyValuePair<string, SCRasterInfos> r in other)
            {
                this.Add(r.Key, new SCRasterInfos(r.Value));
            }
        }
        // Returns this MCRasterInfos only containing identical sets of rasters from all members.
        public MCRasterInfos exactMatches()
        {
            MCRasterInfos result = new MCRasterInfos();
            // common starts null so the first member's set seeds the intersection, and each later
            // member narrows it with Intersect under SimpleRasterInfo's default equality; members
            // A {x, y} and B {y, z} leave common as {y}.
            System.Collections.Generic.IEnumerable<SimpleRasterInfo> common = null;
            foreach (System.Collections.Generic.KeyValuePair<string, SCRasterInfos> memberInfo in this)
            {
                System.Collections.Generic.IEnumerable<SimpleRasterInfo> curCommon = common;
                if (curCommon != null)
                {
                    // Intersect is deferred, so common is a chain that is evaluated again for
                    // every member in the loop below.
                    common = curCommon.Intersect(memberInfo.Value);
                }
                else
                {
                    common = memberInfo.Value;
                }
            }
            // common stays null only when there are no members, and then the result is empty.
            if (common != null)
            {
                foreach (System.Collections.Generic.KeyValuePair<string, SCRasterInfos> memberInfo in this)
                {
                    result.Add(memberInfo.Key, new SCRasterInfos());
                    foreach (SimpleRasterInfo r in common)
                    {
                        // Each member receives the value its own similarTo returns for a common
                        // raster, not the shared element itself.
                        result[memberInfo.Key].Add((memberInfo.Value.similarTo(r)));
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Subtracts, per member of this, the set held by other under the same key; other must
        /// contain every key of this or the indexer throws KeyNotFoundException, and a null other
        /// gives an empty result rather than a copy.
        /// </summary>
        public MCRasterInfos minus(MCRasterInfos other)
        {
            MCRasterInfos result = new MCRasterInfos();
            if (other != null)
            {
                foreach (System.Collections.Generic.KeyValuePair<string, SCRasterInfos> needed in this)
                {
                    result.Add(needed.Key, needed.Value.minus(other[needed.Key]));
                }
            }
            return result;
        }
        /// <summary>
        /// Same as minus above, but the caller chooses how rasters match, for example with
        /// EqualityByIdAndRate.
        /// </summary>
        public MCRasterInfos minus(MCRasterInfos other, System.Collections.Generic.IEqualityComparer<SimpleRasterInfo> comp)
        {
            MCRasterInfos result = new MCRasterInfos();
            if (other != null)
            {
                foreach (System.Collections.Generic.KeyValuePair<string, SCRasterInfos> needed in this)
                {
                    result.Add(needed.Key, needed.Value.minus(other[needed.Key], comp));
                }
            }
            return result;
        }
        /// <summary>
        /// Unites each member's set with other's set for the same key; members that other lacks are
        /// left out of the result, and a null other gives an empty result.
        /// </summary>
        public MCRasterInfos plus(MCRasterInfos other)
        {
            MCRasterInfos result = new MCRasterInfos();
            if (other != null)
            {
                foreach (System.Collections.Generic.KeyValuePair<string, SCRasterInfos> cur in this)
                {
                    if (other.Keys.Contains(cur.Key))
                    {
                        SCRasterInfos otherInfo = other[cur.Key];
                        // Union drops rasters that are equal under the default comparer, so a
                        // raster held by both sides appears once.
                        result.Add(cur.Key, new SCRasterInfos(cur.Value.Union<SimpleRasterInfo>(otherInfo)));
                    }
                }
            }
            return result;
        }
        // Returns a MCRasterInfos containing the fastest raster of each member
        // if this raster is the same for all members.
        // If this operation cannot be completed null is returned.
        public MCRasterInfos FastestCommon()
        {
            MCRasterInfos result = new MCRasterInfos();
            foreach (KeyValuePair<string, SCRasterInfos> cur in this)
            {
                result.Add(cur.Key, new SCRasterInfos());
                // A member whose Fastest returns null keeps an empty set, which fails the Count ==
                // 1 test below and makes the whole call return null.
                SimpleRasterInfo fastest = cur.Value.Fastest();
                if (null != fastest)
                {
                    result[cur.Key].Add(fastest);
                }
            }
            // Every member's single raster must compare equal (CompareTo 0) to the first member's;
            // with no members All is true without running the lambda, so an empty MCRasterInfos is
            // returned, not null.
            if (result.All(x => x.Value.Count == 1 && x.Value.First().CompareTo(result.First().Value.First()) == 0))
            {
                return result;
            }
            return null;
        }

        /// <summary>
        /// Collects the names of rasters matching pred across all members into a HashSet, so a name
        /// shared by several members appears once.
        /// </summary>
        public IEnumerable<string> AllRasterNames(Func<SimpleRasterInfo, bool> pred)
        {
            HashSet<string> result = new HashSet<string>();
            foreach (KeyValuePair<string, SCRasterInfos> cur in this)
            {
                foreach (string name in cur.Value.Names(pred))
                {
                    result.Add(name);
                }
            }
            return result;
        }
        public IEnumerable<string> AllRasterNames()
        {
            return AllRasterNames(x => true);
        }
        /// <summary>
        /// Returns the union of all members' sets, or null when there are no members; rasters equal
        /// to ones already gathered are dropped by Union.
        /// </summary>
        private SCRasterInfos AllRasters()
        {
            SCRasterInfos result = null;
            foreach (KeyValuePair<string, SCRasterInfos> cur in this)
            {
                if (result == null)
                {
                    result = new SCRasterInfos(cur.Value);
                }
                else
                {
                    result = new SCRasterInfos(result.Union(cur.Value));
                }
            }
            return result;
        }
        /// <summary>
        /// Same union as AllRasters, but each member's set is first reduced by WithoutAsync; null
        /// when there are no members.
        /// </summary>
        private SCRasterInfos allWithoutAsync()
        {
            SCRasterInfos result = null;
            foreach (KeyValuePair<string, SCRasterInfos> cur in this)
            {
                if (result == null)
                {
                    result = new SCRasterInfos(cur.Value.WithoutAsync());
                }
                else
                {
                    result = new SCRasterInfos(result.Union(cur.Value.WithoutAsync()));
                }
            }
            return result;
        }
        /// <summary>
        /// Distinct rates over all members; a rate present on several members is listed once.
        /// </summary>
        public IEnumerable<double> Rates()
        {
            HashSet<double> result = new HashSet<double>();
            foreach (KeyValuePair<string, SCRasterInfos> cur in this)
            {
                foreach (double rate in cur.Value.Rates())
                {
                    result.Add(rate);
                }
            }
            return result;
        }
        /// <summary>
        /// Distinct raster names over all members; it drives the per-name loops in Unambiguous,
        /// isUnambiguous, withSubstitutes, namesFoundOnAllMembers, MCCapable and SCOnly.
        /// </summary>
        private IEnumerable<string> Names()
        {
            HashSet<string> result = new HashSet<string>();
            foreach (KeyValuePair<string, SCRasterInfos> cur in this)
            {
                foreach (string name in cur.Value.Names())
                {
                    result.Add(name);
                }
            }
            return result;
        }
        /// <summary>
        /// Keeps every member key even when that member has no raster at the rate, so CommonByRate
        /// can test for empty sets.
        /// </summary>
        private MCRasterInfos WithRate(double rate)
        {
            MCRasterInfos result = new MCRasterInfos();
            foreach (string key in Keys)
            {
                result.Add(key, this[key].WithRate(rate));
            }
            return result;
        }
        /// <summary>
        /// Filters every member's set by raster name and keeps all keys.
        /// </summary>
        public MCRasterInfos WithName(string name)
        {
            MCRasterInfos result = new MCRasterInfos();
            foreach (KeyValuePair<string, SCRasterInfos> cur in this)
            {
                result.Add(cur.Key, cur.Value.WithName(name));
            }
            return result;
        }
        // Retrieves a MCRasterInfos containing a common raster for each rate that is available on all members.
        // The rasters the common rasters are based on are marked as not to be substituted.
        // The result will be empty if such rasters are not available.
        public MCRasterInfos CommonByRate()
        {
            // Every member starts with an empty set so the result has all keys even if no rate
            // qualifies.
            MCRasterInfos result = new MCRasterInfos();
            foreach (KeyValuePair<string, SCRasterInfos> cur in this)
            {
                result.Add(cur.Key, new SCRasterInfos());
            }
            // Rates come from all members, so a rate found on only some members is tested too and
            // rejected by the emptiness check.
            IEnumerable<double> rates = Rates();
            Func<KeyValuePair<string, SCRasterInfos>, bool> isNotEmpty = keyValuePair => { return 0 < keyValuePair.Value.Count; };
            foreach (double rate in rates)
            {
                // Rate 0 is skipped; RateSuffix names that rate "[event]".
                if (0.0 == rate)
                {
                    continue;
                }
                MCRasterInfos tmpRes = WithRate(rate);
                // A rate qualifies only when every member has at least one raster with it.
                if (tmpRes.All(isNotEmpty))
                {
                    string base_name = CommonNameFromRate(rate);
                    foreach (var tmpRaster in tmpRes)
                    {
                        // Only the first raster of that rate per member serves as the base; others
                        // at the same rate are ignored.
                        var first = tmpRaster.Value.First();
                        // This sets a flag on a raster held by this instance, so the call changes
                        // the object it is called on; withSubstitutes later skips names whose
                        // holders all carry this flag.
                        this[tmpRaster.Key][first.Name].DoNotSubstitute = true;
                        // The common raster copies service id, rate, description, raster type and
                        // unit type from the base but takes the shared name, e.g. "Common[10ms]"
                        // for rate 0.01, and is flagged Substituted.
                        result[tmpRaster.Key].Add(new SimpleRasterInfo(base_name, first.ServiceId, first.Rate, first.Description, first.RasterType, first.UnitType, true) { Substituted = true });
                    }
                }
            }
            return result;
        }
        public static string RateSuffix(double rate)
        {
            if (0 == rate)
            {
                return "[event]";
            }
            // Each step along this table means a factor of 1000; the last entry is reached only
            // after five steps.
            string[] units = { "s", "ms", "µs", "ns", "ps" , "NOT SUPPORTED!"};
            int exponent = 0;
            double readableRate = rate;
            // significant drops by three per scaling step so the rounding below keeps about 15
            // significant digits in all.
            int significant = 15;
            // Scales by 1000 until the value is at least 1: 0.0005 becomes 0.5, then 500 with
            // exponent 2, giving "[500µs]".
            while(readableRate < 1)
            {
                exponent++;
                readableRate *= 1000;
                significant -= 3;
            }
            // Because of the inner representation of floats/double in .NET, this additional rounding is neccessary.
            readableRate = Math.Round(readableRate, significant, MidpointRounding.AwayFromZero);
            // A leftover fraction moves one unit further down, once: 1.5 becomes 1500 with
            // exponent 1, so the text is "[1500ms]" rather than "[1s]" or "[2s]".
            if (readableRate - (int)readableRate > double.Epsilon)
            {
                exponent++;
                readableRate*= 1000;
            }
            // The final rounding goes away from zero, so a remaining half such as 1500.5 becomes
            // 1501.
            return string.Format("[{0}{1}]", (int)Math.Round(readableRate, MidpointRounding.AwayFromZero), units[exponent]);
        }
        public string CommonNameFromRate(double rate)
        {
            // addCommonByRate looks for this name to tell whether every member already holds the
            // common raster.
            return string.Format("Common{0}", RateSuffix(rate));
        }
        public bool Equals(MCRasterInfos other)
        {
            if(other == null)
            {
                return false;
            }
            if(this == other)
            {
                return true;
            }
            bool result = false;
            // same keys?
            if (Keys.SequenceEqual(other.Keys))
            {
                result = true;
                // same rasters in the same order?
                foreach (KeyValuePair<string, SCRasterInfos> keyValuePair in this)
                {
                    // &= keeps checking the remaining members after a mismatch; the result is true
                    // only if every set is equal.
                    result &= keyValuePair.Value.Equals(other[keyValuePair.Key]);
                }
            }
            return result;
        }
        /// <summary>
        /// Treats two rasters as equal when rate and service id match, ignoring name and all other
        /// fields.
        /// </summary>
        public class EqualityByIdAndRate : System.Collections.Generic.IEqualityComparer<SimpleRasterInfo>
        {
            public bool Equals(SimpleRasterInfo x, SimpleRasterInfo y)
            {
                // A null on either side, even when both are null, counts as not equal.
                if (x == null || y == null)
                {
                    return false;
                }
                else if (x == y)
                {
                    return true;
                }
                return (x.Rate == y.Rate && x.ServiceId == y.ServiceId);
            }
            public int GetHashCode(SimpleRasterInfo obj)
            {
                if (obj == null)
                {
                    return 0;
                }
                // XOR of the two field hashes; equal rate and service id always give equal hash
                // codes, matching Equals.
                return (obj.Rate.GetHashCode() ^ obj.ServiceId.GetHashCode());
            }
        }
        /// <summary>
        /// Gathers, name by name, the rasters returned by Unambiguous(name) into one set per
        /// member; every key of this is present even if its set ends up empty.
        /// </summary>
        public MCRasterInfos Unambiguous()
        {
            MCRasterInfos result = new MCRasterInfos();
            foreach (string key in Keys)
            {
                result.Add(key, new SCRasterInfos());
            }
            if (result != null) 
            {
                foreach (string name in Names())
                {
                    foreach (KeyValuePair<string, SCRasterInfos> kv in Unambiguous(name))
                    {
                        // AddRange appends, so each member's final set is the concatenation over
                        // all names in the order Names yields them.
                        result[kv.Key].AddRange(kv.Value);
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Takes the rasters named rasterToDisambiguate from each member that has any; members
        /// without that name are absent from this result.
        /// </summary>
        private MCRasterInfos Unambiguous(string rasterToDisambiguate)
        {
            MCRasterInfos result = new MCRasterInfos();
            if (result != null)
            {
                foreach (KeyValuePair<string, SCRasterInfos> kv in this)
                {
                    SCRasterInfos rasters = kv.Value.WithName(rasterToDisambiguate);
                    if (rasters != null && 0 < rasters.Count)
                    {
                        result[kv.Key] = rasters;
                    }
                }
                // try again
                if (!result.isUnambiguous())
                {
                    MCRasterInfos tmpResult = new MCRasterInfos();
                    foreach (KeyValuePair<string, SCRasterInfos> iter in result)
                    {
                        tmpResult.Add(iter.Key, iter.Value.Unambiguous());
                    }
                    result = tmpResult;
                }
            }
            return result;
        }
        /// <summary>
        /// True when, for every name, all members report a raster of that name with the same rate
        /// as the first member; with no names it is true.
        /// </summary>
        private bool isUnambiguous()
        {
            bool result = true;
            foreach (string rasterName in Names())
            {
                List<SimpleRasterInfo> rastersWithName = new List<SimpleRasterInfo>();
                foreach(KeyValuePair<string, SCRasterInfos> iter in this)
                {
                    // The only caller passes an instance whose members all hold the name, so every
                    // member contributes one raster here.
                    rastersWithName.Add(iter.Value[rasterName]);
                }
                result &= rastersWithName.All(x => rastersWithName.First().Rate == x.Rate);
            }
            return result;
        }
        /// <summary>
        /// For one raster name, tries to give every member that lacks it a substitute built on a
        /// task from taskInfos; result changes only if every lacking member gets one.
        /// </summary>
        private void withSubstitutes(string name, MCTaskInfos taskInfos, ref MCRasterInfos result)
        {
            // Determine all members having raster with name
            MCRasterInfos HaveIt = new MCRasterInfos(this.Where(x => x.Value.Contains(name)));
            // Work is needed only when some member lacks the name and not every holder marks it
            // DoNotSubstitute.
            if (HaveIt.Count() != this.Count() &&
                !HaveIt.All(x => x.Value[name].DoNotSubstitute))
            {
                // The first holder's raster is the model whose name and rate every substitute
                // uses.
                SimpleRasterInfo first = HaveIt.First().Value[name];
                // Async rasters get no substitutes.
                if (!first.isAsync())
                {
                    // For those members not having a raster substitute for base_name.
                    MCRasterInfos SubstitutesForBaseName = new MCRasterInfos(this.Where(x => !x.Value.Contains(name)));
                    bool ok = true;
                    foreach (var member_newBases in SubstitutesForBaseName)
                    {
                        // SubstitutionBase picks the task for first.Rate; taskInfos needs an entry
                        // for each lacking member, otherwise the indexer throws
                        // KeyNotFoundException.
                        TaskInfo baseTask = taskInfos[member_newBases.Key].SubstitutionBase(first.Rate);
                        if (null != baseTask)
                        {
                            // The substitute keeps the raster's name but takes the base task's id,
                            // rate and unit type, with an empty description and type
                            // vdRTSubstituteTask.
                            SimpleRasterInfo substitute = new SimpleRasterInfo(first.Name, baseTask.TaskId, baseTask.Rate, string.Empty, VDRasterTypeConstants.vdRTSubstituteTask, baseTask.UnitType(), true);
                            if (null != substitute)
                            {
                                member_newBases.Value.Add(substitute);
                                continue;
                            }
                        }
                        // One member without a base task ends the loop; result stays untouched for
                        // this name, and substitutes already added are not copied into it.
                        ok = false;
                        break;
                    }
                    if (ok)
                    {
                        foreach (var originalCores in HaveIt)
                        {
                            // The Contains checks keep a raster from being listed twice, since
                            // result starts as a copy of this and may already hold it.
                            if (!result[originalCores.Key].Contains(originalCores.Value[name]))
                            {
                                result[originalCores.Key].Add(originalCores.Value[name]);
                            }
                        }
                        foreach (var substitutesAdded in SubstitutesForBaseName)
                        {
                            if (!result[substitutesAdded.Key].Contains(substitutesAdded.Value[name]))
                            {
                                result[substitutesAdded.Key].Add(substitutesAdded.Value[name]);
                            }
                        }
                    }
                }
            }
        }
        public MCRasterInfos withSubstitutes(MCTaskInfos taskInfos)
        {
            // Starts from a copy of this and runs the per-name step for each distinct name, so
            // names handled earlier can already have added substitutes to result.
            MCRasterInfos result = new MCRasterInfos(this);
            foreach (string rasterName in Names())
            {
                this.withSubstitutes(rasterName, taskInfos, ref result);
            }
            return result;
        }
        private IEnumerable<string> namesFoundOnAllMembers()
        {
            // Names present on every member, collected without duplicates.
            HashSet<string> result = new HashSet<string>();
            foreach (string currentName in Names())
            {
                if (this.All(x => x.Value.Contains(currentName)))
                {
                    result.Add(currentName);
                }
            }
            return result;
        }
        public MCTaskInfos TaskInfos()
        {
            // Asks each member's set for its TaskInfos and keys the results by member.
            MCTaskInfos result = new MCTaskInfos();
            foreach (KeyValuePair<string, SCRasterInfos> cur in this)
            {
                result.Add(cur.Key, cur.Value.TaskInfos());
            }
            return result;
        }
        // Returns an MCRasterInfos containing MCStream compatible rasters
        public MCRasterInfos MCCapable()
        {
            // All keys start with empty sets so members stay present even when no name is shared.
            MCRasterInfos result = new MCRasterInfos();
            foreach (String key in Keys)
            {
                result.Add(key, new SCRasterInfos());
            }
            foreach (string currentName in Names())
            {
                // A name counts only if every member has it; each member then gets a new
                // SimpleRasterInfo made from its own raster of that name.
                if (this.All(x => x.Value.Contains(currentName)))
                {
                    foreach (KeyValuePair<string, SCRasterInfos> keyValuePair in this)
                    {
                        result[keyValuePair.Key].Add(new SimpleRasterInfo(keyValuePair.Value[currentName]));
                    }
                }
            }
            return result;
        }
        // Returns an MCRasterInfos containing SC only rasters
        public MCRasterInfos SCOnly()
        {
            MCRasterInfos result = new MCRasterInfos();
            foreach (String key in Keys)
            {
                result.Add(key, new SCRasterInfos());
            }
            foreach (string currentName in Names())
            {
                // The complement of MCCapable: names missing on at least one member, copied only
                // for the members that have them; A {x, y} and B {x} give A {y}, B {} here, and A
                // {x}, B {x} from MCCapable.
                if (!this.All(x => x.Value.Contains(currentName)))
                {
                    foreach (KeyValuePair<string, SCRasterInfos> keyValuePair in this)
                    {
                        if (keyValuePair.Value.Contains(currentName))
                        {
                            result[keyValuePair.Key].Add(new SimpleRasterInfo(keyValuePair.Value[currentName]));
                        }
                    }
                }
            }
            return result;
        }

        public bool hasOnlySingleCoreRasters()
        {
            bool result = false;
            // True when each substitute-task raster name is held by exactly one member; with no
            // such rasters All returns true.
            if (this.AllRasterNames(
                x => x.RasterType == VDRasterTypeConstants.vdRTSubstituteTask)
                .All(y => 1 == this.Count(x => x.Value.Contains(y))))
            {
                result = true;
            }
            return result;
        }
        public bool isRateAvailable(double rate)
        {
            // Requires the rate on every member, while isRateSubstitutable needs only one; with no
            // members the first is true and the second false.
            return this.All(cur => cur.Value.isRateAvailable(rate));
        }
        public bool isRateSubstitutable(double rate)
        {
            return this.Any(cur => cur.Value.isRateSubstitutable(rate));
        }

        /// <summary>
        /// Changes this instance by adding a raster named by CommonNameFromRate to each member,
        /// based on a raster at that rate or on the member's substitution base for it.
        /// </summary>
        public void addCommonByRate(double rate)
        {
            string commonName = CommonNameFromRate(rate);
            // Nothing is added once every member already holds the common name.
            if (!this.All(x => x.Value.Contains(commonName)))
            {
                foreach (KeyValuePair<string, SCRasterInfos> cur in this)
                {
                    // The test is the same for each member: if any member can neither provide nor
                    // substitute the rate, no member gets the common raster.
                    if (this.All(x => x.Value.isRateAvailable(rate) || x.Value.isRateSubstitutable(rate)))
                    {
                        if (cur.Value.isRateAvailable(rate))
                        {
                            // Prefers a raster of exactly this rate that is not itself
                            // Substituted, so an earlier common raster is not used as the base.
                            SimpleRasterInfo baseRaster = cur.Value.First(raster => rate == raster.Rate && false == raster.Substituted);
                            cur.Value.Add(new SimpleRasterInfo(commonName, baseRaster.ServiceId, baseRaster.Rate, baseRaster.Description, baseRaster.RasterType, baseRaster.UnitType, true) { Substituted = true });
                        }
                        else if (cur.Value.isRateSubstitutable(rate))
                        {
                            // Otherwise the base comes from getSubstitutionBase, and the common
                            // raster copies its fields.
                            SimpleRasterInfo baseRaster = cur.Value.getSubstitutionBase(rate);
                            cur.Value.Add(new SimpleRasterInfo(commonName, baseRaster.ServiceId, baseRaster.Rate, baseRaster.Description, baseRaster.RasterType, baseRaster.UnitType, true) { Substituted = true });
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Finds rasters whose names appear in originalRasters but on no member of this, and
        /// returns them under their original member.
        /// </summary>
        public MCRasterInfos LostRasters(MCRasterInfos originalRasters)
        {
            MCRasterInfos result = new MCRasterInfos();
            foreach (string key in this.Keys)
            {
                result.Add(key, new SCRasterInfos());
            }
            // AllRasterNames returns HashSets, so the Contains test below is a set lookup.
            System.Collections.Generic.IEnumerable<string> originals = originalRasters.AllRasterNames();
            IEnumerable<string> news = this.AllRasterNames();
            List<string> lostNames = new List<string>();
            foreach(string curOriginal in originals)
            {
                // A name survives if any member of this still has it, even a member other than the
                // original one.
                if(!news.Contains(curOriginal))
                {
                    lostNames.Add(curOriginal);
                }
            }
            foreach(string curLost in lostNames)
            {
                foreach(string mem in originalRasters.Keys)
                {
                    // Every member of originalRasters is written to result[mem], whose keys come
                    // from this, so originalRasters must not hold members that this lacks.
                    SimpleRasterInfo sri = originalRasters[mem][curLost];
                    if (null != sri)
                    {
                        result[mem].Add(sri);
                    }
                }
            }
            return result;
        }
    }
}
