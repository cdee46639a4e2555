/*
 * Checks that RasterConfiguration turns a raster's rate and unit code into seconds, and that
 * SimpleRasterInfo accepts only whole multiples of its rate as substitutes, with rate 0 read as
 * asynchronous.
 */
using System.Collections.Generic;
using torneTec.Common.BasicVarDesc;
using torneTec.PlatformAdapterObjects.Substitution;
using Xunit;

namespace PlatformAdapterObjects.Tests
{
    public class RasterRateTests
    {
        /// <summary>
        /// Builds a time raster from a name, a rate and an int cast to the unit enum. The other
        /// constructor arguments are fixed. RasterSubstitutionTests reuses it.
        /// </summary>
        internal static SimpleRasterInfo Raster(string name, double rate, int unit = 0)
        {
            return new SimpleRasterInfo(name, 1, rate, string.Empty, VDRasterTypeConstants.VDRasterTypeTime, (VDUnitTypeConstants)unit, false);
        }

        /// <summary>
        /// The rows imply a factor per unit code: -3 turns 10 into 0.01, 0 keeps 2, 2 turns 3 into
        /// 180, 4 turns 1 into 86400, 6 turns 1 into 2592000, 7 turns 2 into 63072000, and 8 yields
        /// 0.
        /// </summary>
        [Theory]
        [InlineData(10, -3, 0.01)]
        [InlineData(2, 0, 2)]
        [InlineData(3, 2, 180)]
        [InlineData(1, 4, 86400)]
        [InlineData(1, 6, 2592000)]
        [InlineData(2, 7, 63072000)]
        [InlineData(1, 8, 0)]
        public void RasterConfigurationRate_IsTheRateInSeconds(double rate, int unit, double seconds)
        {
            RasterConfiguration configuration = new RasterConfiguration(Raster("r", rate, unit), new List<string> { "Member1" });

            // The comparison is to nine decimal places, so float rounding in products such as 10 ×
            // 0.001 does not fail the test.
            Assert.Equal(seconds, configuration.Rate, 9);
        }

        [Fact]
        public void SimpleRasterInfo_SubstitutesOnlyWholeMultiplesOfItsRate()
        {
            SimpleRasterInfo baseRaster = Raster("base", 0.001, 0);

            // 0.005 is five times 0.001 and is accepted. 0.0015 is 1.5 times and 0.0005 half, so
            // both are refused.
            Assert.True(baseRaster.canSubstitute(0.005));
            Assert.False(baseRaster.canSubstitute(0.0015));
            Assert.False(baseRaster.canSubstitute(0.0005));
            Assert.True(Raster("async", 0, 0).isAsync());
        }
    }
}
