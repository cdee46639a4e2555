using System.Collections.Generic;
using System.Linq;
using torneTec.Common.BasicVarDesc;
using torneTec.PlatformAdapterObjects;
using torneTec.PlatformAdapterObjects.Substitution;
using Xunit;

namespace PlatformAdapterObjects.Tests
{
    public class RasterSubstitutionTests
    {
        private static SimpleRasterInfo Raster(string name, double rate)
        {
            return new SimpleRasterInfo(name, 1, rate, string.Empty, VDRasterTypeConstants.VDRasterTypeTime, VDUnitTypeConstants.VDTimeUnitType, false);
        }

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
            group.Add(Part("Member1", new RasterInfoClass { Name = "common", Rate = 10 }, new RasterInfoClass { Name = "fast", Rate = 1, Temporary = -1 }, new RasterInfoClass { Name = "own", Rate = 2 }));
            group.Add(Part("Member2", new RasterInfoClass { Name = "common", Rate = 10 }));

            RasterSubstitutionProcessor processor = new RasterSubstitutionProcessor(group);
            processor.PerformSubstitution();
            MCRasterInfos rasters = new MCRasterInfos();
            foreach (IVDVariableDescription part in group.Parts)
            {
                rasters.Add(part.Information.Name, new SCRasterInfos(part.RasterInfos.Cast<IVDRasterInfo>().Select(r => new SimpleRasterInfo(r.Name, (uint)r.RasterID, r.Rate, r.Description, r.RasterType, r.UnitType, false))));
            }
            RasterConfigurations configurations = new RasterConfigurations(rasters);

            Assert.Equal(new[] { "own" }, processor.UnsuitableRasters.Keys);
            Assert.Equal(
                new[] { ("common", 0.01, "Member1 Member2"), ("fast", 0.01, "Member1 Member2"), ("own", 0.002, "Member1") },
                configurations.Select(r => (r.Name, r.Rate, string.Join(" ", r.SupportingMembers))));
        }

        [Fact]
        public void CommonRasters_AreMarkedSubstituted()
        {
            MCRasterInfos rasters = new MCRasterInfos
            {
                ["A"] = new SCRasterInfos { Raster("a", 0.01), Raster("x", 0.001) },
                ["B"] = new SCRasterInfos { Raster("b", 0.001) },
            };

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
            SimpleRasterInfo substitute = new SCRasterInfos { Raster("event", 0), Raster("task", taskRate) }.substitute(Raster("r", rate));

            Assert.Equal(substituted, substitute != null);
            Assert.Equal(substituted ? taskRate : (double?)null, substitute?.Rate);
        }
    }
}
