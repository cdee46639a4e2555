namespace torneTec.PlatformAdapterObjects.Substitution
{
    using System;
    using System.Collections.Generic;
    using torneTec.Common.BasicVarDesc;

    /// <summary>
    /// Raster independent task information
    /// </summary>
    public class TaskInfo : IEquatable<TaskInfo>, IComparable<TaskInfo>
    {
        private uint taskId;
        private double rate;

        /// <summary>
        /// initialize a new instance of the <see cref="TaskInfo"/> class.
        /// </summary>
        public TaskInfo()
        {
        }

        /// <summary>
        /// initialize a new instance of the <see cref="TaskInfo"/> class.
        /// </summary>
        /// <param name="taskId">task id</param>
        /// <param name="rate">rate value</param>
        public TaskInfo(uint taskId, double rate)
        {
            this.taskId = taskId;
            this.rate = rate;
        }

        /// <summary>
        /// initialize a new instance of the <see cref="TaskInfo"/> class <br/>
        /// (copy constructor)
        /// </summary>
        /// <param name="other">instance to be copied</param>
        public TaskInfo(TaskInfo other)
        {
            this.taskId = other.taskId;
            this.rate = other.rate;
        }

        /// <summary>
        /// Gets or sets the task id.
        /// </summary>
        /// <value>
        /// The task id.
        /// </value>
        public uint TaskId
        {
            get { return this.taskId; }
            set { this.taskId = value; }
        }

        /// <summary>
        /// Gets or sets the rate.
        /// </summary>
        /// <value>
        /// The rate.
        /// </value>
        public double Rate
        {
            get { return this.rate; }
            set { this.rate = value; }
        }

        /// <summary>
        /// check equality of operands for rate and task id
        /// </summary>
        /// <param name="other">object to compare with</param>
        /// <returns>true if rate and taskid are the same</returns>
        public bool Equals(TaskInfo other)
        {
            if (null == other)
            {
                return false;
            }

            if (this == other)
            {
                return true;
            }

            // Still reference comparison; values are compared only for distinct instances.
            if (this != other)
            {
                return (this.rate == other.rate) && (this.taskId == other.taskId);
            }

            return true;
        }

        /// <summary>
        /// Compares to.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns>more or less</returns>
        public int CompareTo(TaskInfo other)
        {
            // Ordered by rate, then task id.
            if ((this.rate < other.rate) || (this.rate == other.rate && this.taskId < other.taskId))
            {
                return -1;
            }

            if ((this.rate > other.rate) || (this.rate == other.rate && this.taskId > other.taskId))
            {
                return 1;
            }

            return 0;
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

            // Same integer-multiple rule as SimpleRasterInfo.canSubstitute, e.g. 0.02 on a 0.005
            // task gives 4.
            if (0.0 < this.rate && (rate - this.rate) >= 0.0)
            {
                decimal decRate = (decimal)rate;
                decimal thisDecRate = (decimal)this.rate;

                decimal result = decRate / thisDecRate;

                if (0.0M == result - decimal.Round(result))
                {
                    resultvalue = true;
                }
            }

            return resultvalue;
        }

        /// <summary>
        /// Units the type.
        /// </summary>
        /// <returns>time</returns>
        public VDUnitTypeConstants UnitType()
        {
            // Always time, whatever the rate.
            return VDUnitTypeConstants.VDTimeUnitType;
        }
    }

    /// <summary>
    /// List of task info instances
    /// </summary>
    public class TaskInfos : List<TaskInfo>
    {
        /// <summary>
        /// initialize a new instance of the <see cref="TaskInfos"/> class.
        /// </summary>
        public TaskInfos()
        {
        }

        /// <summary>
        /// initialize a new instance of the <see cref="TaskInfos"/> class.
        /// (copy constructor)
        /// </summary>
        /// <param name="other">instance to be copied</param>
        public TaskInfos(TaskInfos other)
        {
            foreach (var current in other)
            {
                Add(new TaskInfo(current));
            }
        }

        /// <summary>
        /// base substitution task id
        /// </summary>
        /// <param name="rate">rate to be substituted</param>
        /// <returns>task info substitution base, otherwise empty object</returns>
        public TaskInfo SubstitutionBase(double rate)
        {
            TaskInfo substituteResult = null;

            TaskInfos ordered = new TaskInfos(this);

            // Descending order, so the largest rate that divides the requested one wins; ties go
            // to the higher task id.
            ordered.Sort(delegate(TaskInfo left, TaskInfo right)
                        {
                            return right.CompareTo(left);
                        });

            foreach (TaskInfo currentInfo in ordered)
            {
                if (currentInfo.canSubstitute(rate))
                {
                    // Returns a copy, or null when no task fits.
                    substituteResult = new TaskInfo(currentInfo);
                    break;
                }
            }

            return substituteResult;
        }
    }
}
