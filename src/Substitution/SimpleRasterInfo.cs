namespace torneTec.PlatformAdapterObjects.Substitution
{
    using System;
    using torneTec.Common.BasicVarDesc;

    /// <summary>
    /// simple raster information outside of control desk
    /// </summary>
    public class SimpleRasterInfo : IComparable<SimpleRasterInfo>, IEquatable<SimpleRasterInfo>
    {
        private string rasterName;
        private uint serviceId;
        private double rate;
        private bool doNotSubstitute;
        private string description;
        private VDRasterTypeConstants rasterType;
        private VDUnitTypeConstants unitType;
        private bool substituted;
        /// <summary>
        /// Starts empty, unlike the other strings, so copies always carry a non-null original name
        /// unless one was set to null.
        /// </summary>
        private string originalName = string.Empty;

        /// <summary>
        /// initialize a new instance of the <see cref="SimpleRasterInfo"/> class.
        /// </summary>
        public SimpleRasterInfo()
        {
        }

        /// <summary>
        /// initialize a new instance of the <see cref="SimpleRasterInfo"/> class.
        /// </summary>
        /// <param name="rasterName">raster name, without rate suffix</param>
        /// <param name="serviceId">service id to run raster on</param>
        /// <param name="rate">rate of the raster</param>
        /// <param name="description">description of the raster</param>
        /// <param name="rasterType">raster type</param>
        /// <param name="unitType">raster unit type</param>
        /// <param name="doNotSubstitute">do not substitute this raster</param>
        public SimpleRasterInfo(
            string rasterName,
            uint serviceId,
            double rate,
            string description,
            VDRasterTypeConstants rasterType,
            VDUnitTypeConstants unitType,
            bool doNotSubstitute)
        {
            this.rasterName = rasterName;
            this.serviceId = serviceId;
            this.rate = rate;
            this.doNotSubstitute = doNotSubstitute;
            this.description = description;
            this.rasterType = rasterType;
            this.unitType = unitType;
            // A new raster is never marked substituted; callers set the flag afterwards.
            this.substituted = false;
        }

        /// <summary>
        /// initialize a new instance of the <see cref="SimpleRasterInfo"/> class.
        /// (copy constructor)
        /// </summary>
        /// <param name="other">instance to be copied</param>
        public SimpleRasterInfo(SimpleRasterInfo other)
        {
            this.rasterName = other.rasterName;
            this.serviceId = other.serviceId;
            this.rate = other.rate;
            this.doNotSubstitute = other.doNotSubstitute;
            this.originalName = other.originalName;
            this.description = other.description;
            this.rasterType = other.rasterType;
            this.unitType = other.unitType;
            this.substituted = other.substituted;
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name
        {
            get
            {
                return this.rasterName;
            }

            set
            {
                this.rasterName = value;
            }
        }

        /// <summary>
        /// Gets or sets the service id.
        /// </summary>
        /// <value>
        /// The service id.
        /// </value>
        public uint ServiceId
        {
            get
            {
                return this.serviceId;
            }

            set
            {
                this.serviceId = value;
            }
        }

        /// <summary>
        /// Gets or sets the rate.
        /// </summary>
        /// <value>
        /// The rate.
        /// </value>
        public double Rate
        {
            get
            {
                return this.rate;
            }

            set
            {
                this.rate = value;
            }
        }

        /// <summary>
        /// Gets or sets the substitution possibility flg.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [do not substitute]; otherwise, <c>false</c>.
        /// </value>
        public bool DoNotSubstitute
        {
            get
            {
                return this.doNotSubstitute;
            }

            set
            {
                this.doNotSubstitute = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the original.
        /// </summary>
        /// <value>
        /// The name of the original.
        /// </value>
        public string OriginalName
        {
            get => this.originalName;
            set => this.originalName = value;
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description
        {
            get
            {
                return this.description;
            }

            set
            {
                this.description = value;
            }
        }

        /// <summary>
        /// Gets or sets the type of the raster.
        /// </summary>
        /// <value>
        /// The type of the raster.
        /// </value>
        public VDRasterTypeConstants RasterType
        {
            get
            {
                return this.rasterType;
            }

            set
            {
                this.rasterType = value;
            }
        }

        /// <summary>
        /// Gets or sets the type of the unit.
        /// </summary>
        /// <value>
        /// The type of the unit.
        /// </value>
        public VDUnitTypeConstants UnitType
        {
            get
            {
                return this.unitType;
            }

            set
            {
                this.unitType = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="SimpleRasterInfo"/> is substituted.
        /// </summary>
        /// <value>
        ///   <c>true</c> if substituted; otherwise, <c>false</c>.
        /// </value>
        public bool Substituted
        {
            get => this.substituted;
            set => this.substituted = value;
        }

        /// <summary>
        /// has to provide CompareTo to realize IComparable<br/>
        /// CompareTo is implemented based on the operators
        /// </summary>
        /// <param name="other">instance to compare with</param>
        /// <returns>returns the compare result</returns>
        /// <see cref="IComparable{T}"/>
        public int CompareTo(SimpleRasterInfo other)
        {
            // Order is by rate, then by name; both operators dereference their arguments, so null
            // names or operands throw.
            if (this < other)
            {
                return -1;
            }
            else if (this > other)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        #region operators

        /// <summary>
        /// less operator compares rate and name of a raster
        /// </summary>
        /// <param name="lhs">part to compare</param>
        /// <param name="rhs">part to compare</param>
        /// <returns>true, if lhs is less than rhs</returns>
        public static bool operator <(SimpleRasterInfo lhs, SimpleRasterInfo rhs)
        {
            return (lhs.rate < rhs.rate) || (lhs.rate == rhs.rate && 0 > lhs.rasterName.CompareTo(rhs.rasterName));
        }

        /// <summary>
        /// greater than operator comparing two rasters
        /// </summary>
        /// <param name="lhs">part to compare</param>
        /// <param name="rhs">part to compare</param>
        /// <returns>true, if lhs has a greater sampling rate or higher name</returns>
        public static bool operator >(SimpleRasterInfo lhs, SimpleRasterInfo rhs)
        {
            return (lhs.rate > rhs.rate) || (lhs.rate == rhs.rate && 0 < lhs.rasterName.CompareTo(rhs.rasterName));
        }
        #endregion

        #region IEquatable
        /// <summary>
        /// compares rate and name of two rasters
        /// </summary>
        /// <param name="other">instance to compare with</param>
        /// <returns>true if equal</returns>
        public bool Equals(SimpleRasterInfo other)
        {
            if (null == other)
            {
                return false;
            }

            // The == here is reference equality, since no equality operator is declared.
            if (this == other)
            {
                return true;
            }

            // Equality ignores service id, type, unit and flags, matching GetHashCode, which also
            // uses only name and rate.
            return 0 == this.CompareTo(other);
        }

        /// <summary>
        /// hash code is based on name and rate.
        /// </summary>
        /// <returns>returns the hashcode</returns>
        public override int GetHashCode()
        {
            return (null != rasterName ? rasterName.GetHashCode() : 0) ^ rate.GetHashCode();
        }
        #endregion

        /// <summary>
        /// Determines whether [rate range integer] [the specified divisor].
        /// </summary>
        /// <param name="substitutionBase">The divisor.</param>
        /// <returns>
        ///   <c>true</c> if [rate range integer] [the specified divisor]; otherwise, <c>false</c>.
        /// </returns>
        public bool isSubstitutable(SimpleRasterInfo substitutionBase)
        {
            // True when this rate is a whole multiple of the base rate; e.g. 0.01 / 0.005 is 2.
            // Decimal division, as in canSubstitute, so 0.07 / 0.01 gives exactly 7; a zero base
            // rate never passes.
            return 0.0 != substitutionBase.rate && 0.0M == ((decimal)this.rate / (decimal)substitutionBase.rate) % 1;
        }

        /// <summary>
        /// Determines whether this instance can substitute the specified rate.
        /// </summary>
        /// <param name="rate">The rate.</param>
        /// <returns>
        ///   <c>true</c> if this instance can substitute the specified rate; otherwise, <c>false</c>.
        /// </returns>
        public bool canSubstitute(double rate)
        {
            bool resultvalue = false;

            // Needs a positive own rate and a requested rate at least as large, so zero rates
            // never substitute and never divide by zero.
            if (0.0 < this.rate && (rate - this.rate) >= 0.0)
            {
                // Decimal division avoids the binary rounding of double, so 0.3 / 0.1 gives
                // exactly 3.
                decimal decRate = (decimal)rate;
                decimal thisDecRate = (decimal)this.rate;

                decimal result = decRate / thisDecRate;

                // Any fractional remainder rejects it, e.g. 0.25 / 0.1 = 2.5.
                if (0.0M == result - decimal.Round(result))
                {
                    resultvalue = true;
                }
            }

            return resultvalue;
        }

        /// <summary>
        /// Uniques a raster name by a rate concatenation.
        /// </summary>
        /// <returns>raster name with a suffix</returns>
        public string UniqueName()
        {
            return string.Format("{0}{1}", rasterName, MCRasterInfos.RateSuffix(this.rate));
        }

        /// <summary>
        /// Determines whether this instance is a aynchronous task.
        /// </summary>
        /// <returns>
        /// true if async task
        /// </returns>
        public bool isAsync()
        {
            // Rate 0 marks an asynchronous raster throughout these helpers.
            return 0.0 == this.rate;
        }
    }
}
