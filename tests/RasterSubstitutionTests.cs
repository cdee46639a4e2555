/*
 * Checks raster substitution on description parts and raster sets. RasterSubstitutionProcessor
 * matches the rasters of several members and reports those it cannot keep. RasterConfigurations
 * then lists each raster with its rate in seconds and the members that support it. CommonByRate
 * and addCommonByRate make common rasters marked as substituted. substitute picks a task raster
 * whose rate divides the wanted rate.
 */
using System.Collections.Generic;
using System.Linq;
using torneTec.Common.BasicVarDesc;
using torneTec.PlatformAdapterExample;
using torneTec.PlatformAdapterObjects;
using torneTec.PlatformAdapterObjects.Substitution;
using Xunit;

namespace PlatformAdapterObjects.Tests
{
    public class RasterSubstitutionTests
    {
        /// <summary>
        /// Every raster gets the variant type and unit code -3, which RasterRateTests shows scales
        /// rates by 0.001. So a Rate of 10 here becomes 0.01 s and 1 becomes 0.001 s.
        /// </summary>
        private static VariableDescriptionClass Part(string name, params RasterInfoClass[] rasters)
        {
            VariableDescriptionClass part = new VariableDescriptionClass();
            part.InformationData.Name = name;
            foreach (RasterInfoClass raster in rasters)
            {
                raster.RasterType = VDRasterTypeConstants.VD_VARIANT_RASTER;
                raster.UnitType = (VDUnitTypeConstants)(-3);
                part.Rasters.Add(raster);
            }
            return part;
        }

        [Fact]
        public void MultiProcessorRasterConfigurations_HoldEachRasterWithItsMembersAfterSubstitution()
        {
            VariableDescriptionGroupClass group = new VariableDescriptionGroupClass();
            // Member1 has "common" at 0.01 s, "fast" at 0.001 s marked Temporary, and "own" at
            // 0.002 s. Member2 has only "common".
            group.Add(Part("Member1", new RasterInfoClass { Name = "common", Rate = 10 }, new RasterInfoClass { Name = "fast", Rate = 1, Temporary = -1 }, new RasterInfoClass { Name = "own", Rate = 2 }));
            group.Add(Part("Member2", new RasterInfoClass { Name = "common", Rate = 10 }));

            RasterSubstitutionProcessor processor = new RasterSubstitutionProcessor(group);
            processor.PerformSubstitution();
            RasterConfigurations configurations = new RasterConfigurations(Program.MemberRasters(group));

            // "own" is reported unsuitable, yet it is listed at 0.01 s, five times its 0.002 s,
            // with both members. "fast" stays at 0.001 s with Member1 alone and is not reported.
            Assert.Equal(new[] { "own" }, processor.UnsuitableRasters.Keys);
            Assert.Equal(
                new[] { ("common", 0.01, "Member1 Member2"), ("fast", 0.001, "Member1"), ("own", 0.01, "Member1 Member2") },
                configurations.Select(r => (r.Name, r.Rate, string.Join(" ", r.SupportingMembers))));
        }

        [Fact]
        public void CommonRasters_AreMarkedSubstituted()
        {
            MCRasterInfos rasters = new MCRasterInfos
            {
                ["A"] = new SCRasterInfos { RasterRateTests.Raster("a", 0.01), RasterRateTests.Raster("x", 0.001) },
                ["B"] = new SCRasterInfos { RasterRateTests.Raster("b", 0.001) },
            };

            // Both calls make rasters whose names start with "Common": four in all, counted over
            // the returned map and the original map together, and each one must carry both the
            // Substituted and DoNotSubstitute flags.
            MCRasterInfos common = rasters.CommonByRate();
            rasters.addCommonByRate(0.01);

            IEnumerable<SimpleRasterInfo> made = common.Values.Concat(rasters.Values).SelectMany(r => r).Where(r => r.Name.StartsWith("Common"));
            Assert.Equal(4, made.Count());
            Assert.All(made, r => Assert.True(r.Substituted && r.DoNotSubstitute));
        }

        [Theory]
        [InlineData(0.07, 0.01, true)]
        [InlineData(0.3, 0.1, true)]
        [InlineData(0.025, 0.01, false)]
        public void SubstituteOnATaskRaster_NeedsAWholeMultipleOfItsRate(double rate, double taskRate, bool substituted)
        {
            // The set holds an event raster at rate 0 and a task raster at taskRate. 0.07/0.01 = 7
            // and 0.3/0.1 = 3 are whole numbers, so the task raster is returned. 0.025/0.01 = 2.5,
            // so the result is null.
            SimpleRasterInfo substitute = new SCRasterInfos { RasterRateTests.Raster("event", 0), RasterRateTests.Raster("task", taskRate) }.substitute(RasterRateTests.Raster("r", rate));

            Assert.Equal(substituted, substitute != null);
            // The expected rate is the task raster's, so a match must never return the event
            // raster.
            Assert.Equal(substituted ? taskRate : (double?)null, substitute?.Rate);
        }
    }
}
