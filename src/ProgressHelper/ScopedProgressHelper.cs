using System;
using torneTec.Common.DataTypes;
using torneTec.PlatformAdapterObjects.Properties;

namespace torneTec.PlatformAdapterObjects.ProgressHelper
{
    /// <summary>
    /// Scoped helper class for registering activities for <see cref="ProgressHelper"/>
    /// </summary>
    public class ScopedProgressHelper : IDisposable
    {
        /// <summary>
        /// Gets the progress helper.
        /// </summary>
        /// <value>
        /// The progress helper.
        /// </value>
        private GlobalProgressHelper ProgressHelper { get; set; }

        /// <summary>
        /// Gets or sets the sub activity.
        /// </summary>
        /// <value>
        /// The sub activity.
        /// </value>
        private ProgressedSubActivities SubActivity { get; set; }

        /// <summary>
        /// The last state of the progress steps
        /// </summary>
        private int iCurrentSteps = 0;

        /// <summary>
        /// Gets the progress source.
        /// </summary>
        /// <value>
        /// The progress source.
        /// </value>
        private InterfaceDefinitions.PlatformManagement.Internal.IProgressSupport ProgressSource { get; set; }

        /// <summary>
        /// Gets the progress source activity.
        /// </summary>
        /// <value>
        /// The progress source activity.
        /// </value>
        private InterfaceDefinitions.PlatformManagement.Internal.ProgressSupportActivity ProgressSourceActivity { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScopedProgressHelper"/> class.
        /// </summary>
        /// <param name="subActivity">The sub activity.</param>
        /// <param name="progressHelper">The progress helper.</param>
        public ScopedProgressHelper(ProgressedSubActivities subActivity, GlobalProgressHelper progressHelper)
        {
            this.ProgressHelper = progressHelper;
            this.SubActivity = subActivity;
            // The default phase text is shown at once, before any report arrives. An activity
            // without resource text sets the description to an empty string.
            progressHelper.SetDescription(subActivity, GetResourceString(subActivity));
        }

        /// <summary>
        /// Gets the resource representation of a global activity.
        /// </summary>
        /// <param name="activity">The global activity.</param>
        private string GetResourceString(ProgressedSubActivities activity)
        {
            switch (activity)
            {
                case ProgressedSubActivities.LoadApplication:
                    {
                        return Resources.IDS_PROGRESS_LOAD;
                    }

                case ProgressedSubActivities.Prepare:
                    {
                        return Resources.IDS_PROGRESS_PREPARE;
                    }

                case ProgressedSubActivities.UpdateCalMemory:
                    {
                        return Resources.IDS_PROGRESS_UPDOWNCALMEM;
                    }
            }

            return string.Empty;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScopedProgressHelper"/> class.
        /// This class registers progress support activity also.
        /// </summary>
        /// <param name="subActivity">The sub activity.</param>
        /// <param name="progressHelper">The progress helper.</param>
        /// <param name="progressSource">The progress source.</param>
        /// <param name="activity">The activity at the progress source.</param>
        public ScopedProgressHelper(ProgressedSubActivities subActivity, GlobalProgressHelper progressHelper, object progressSource, InterfaceDefinitions.PlatformManagement.Internal.ProgressSupportActivity activity)
            : this(subActivity, progressHelper)
        {
            // A source that doesn't implement IProgressSupport gives null. Then no handler is
            // registered, and only direct Step and SetDescription calls move the progress.
            this.ProgressSource = progressSource as InterfaceDefinitions.PlatformManagement.Internal.IProgressSupport;
            this.ProgressSourceActivity = activity;
            if (this.ProgressSource != null)
            {
                // The delegate is stored so that Dispose unregisters the same instance that was
                // registered here.
                this.RegisteredHandler = ScopedProgressActivityHandler;
                this.ProgressSource.RegisterActivityHandler(this.RegisteredHandler, this.ProgressSourceActivity);
            }
        }

        /// <summary>
        /// Scoped Handler for registering progress.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="torneTec.InterfaceDefinitions.PlatformManagement.Internal.ProgressSupportEventArgs"/> instance containing the event data.</param>
        private void ScopedProgressActivityHandler(object sender, torneTec.InterfaceDefinitions.PlatformManagement.Internal.ProgressSupportEventArgs args)
        {
            this.SetDescription(args.Description);
            // ProgressPercent goes through Step, so a report lower than an earlier one changes the
            // text but not the progress.
            this.Step(args.ProgressPercent);
        }

        /// <summary>
        /// Sets the description.
        /// </summary>
        /// <param name="description">The description.</param>
        public void SetDescription(string description)
        {
            this.ProgressHelper.SetDescription(SubActivity, description);
        }

        /// <summary>
        /// Steps the specified number of steps.
        /// </summary>
        /// <param name="iSteps">The number of steps.</param>
        public void Step(int iSteps)
        {
            // Only rising values are forwarded, and the value passed on is the rise since the last
            // one. Reports of 20, 20, 10 and 50 forward 20, then 30.
            if (iSteps > this.iCurrentSteps)
            {
                this.ProgressHelper.StepSubActivityProgress(this.SubActivity, iSteps - this.iCurrentSteps);
                this.iCurrentSteps = iSteps;
            }
        }

        /// <summary>
        /// The called handler.
        /// </summary>
        private torneTec.InterfaceDefinitions.PlatformManagement.Internal.ProgressSupportActivityHandler RegisteredHandler { get; set; }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Passes the remainder up to 100. After a last report of 70 this passes 30, and with
            // no report at all it passes 100. The handler is removed afterwards.
            this.ProgressHelper.StepSubActivityProgress(this.SubActivity, 100 - iCurrentSteps);
            if (this.ProgressSource != null)
            {
                this.ProgressSource.UnregisterActivityHandler(RegisteredHandler, ProgressSourceActivity);
            }
        }
    }
}
