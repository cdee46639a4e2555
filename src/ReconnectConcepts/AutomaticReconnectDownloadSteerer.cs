/*
 * Answers download questions during automatic reconnect, so that a hardware compatibility warning
 * is retried with pauses instead of ending the download. The constructor builds an automation
 * download steerer from the assigned platform and reads the configured wait time, which it turns
 * into a number of five-second trials. Query answers a couple of questions itself and hands every
 * other one to that steerer. The trial counter lives in the instance and grows with each waited
 * warning.
 */
using System.Diagnostics;

namespace torneTec.PlatformAdapterObjects.ReconnectConcepts
{
    using System;
    using System.Linq;
    using PlatformManagement.Foundation;
    using InterfaceDefinitions.PlatformManagement;
    using InterfaceDefinitions.PlatformManagement.Internal;
    using InterfaceDefinitions.PlatformManagement.PlatformInterfaces;
    using System.Windows.Forms;
    using Common.Configuration;
    using Common.Types.Utilities;
    using Common.CorePlatformManagement.Operations;

    internal class AutomaticReconnectDownloadSteerer : BaseDownloadSteerer
    {
        /// <summary>
        /// Values are bits, so RAM | Flash names both targets.
        /// </summary>
        [Flags]
        public enum DownloadTarget
        {
            RAM = 1,
            Flash = 2
        }

        /// <summary>
        /// Fallback wait time, used when the setting is missing from the options section.
        /// </summary>
        private const int autoReconnectDefaultWaitTimeInSec = 25;
        private string sectionName = "Options\\PlatformManagementGeneralProperties";
        private string autoReconnectWaitTimeName = "AutoReconnectHardwareRecognitionWaitTime";
        private int singleWaitIntervalInSec = 5;
        private int maximalCustomNumberOfTrials = 5;
        private int counterNumberOfTrials = 0;

        /// <summary>
        /// Gets or sets the downloadsteerer owner.
        /// </summary>
        public ExtensionNGBase Owner { get; set; }
        /// <summary>
        /// Gets or sets the platform management download steerer.
        /// </summary>
        protected IDownloadSteerer PmSteerer { get; set; }

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public AutomaticReconnectDownloadSteerer(ExtensionNGBase owner)
        {
            Owner = owner;
            IDownloadSteererFactory downloadSteererFactory = Owner.AssignedPlatformInternal as IDownloadSteererFactory;
            if (downloadSteererFactory != null)
            {
                PmSteerer = downloadSteererFactory.NewAutomationDownloadSteerer(LoadOption.All) as IDownloadSteerer;
                // Whatever platform id the steerer asks for, it is given the owner's assigned
                // platform.
                PmSteerer.PlatformObjectGetterFunctor = new Func<string, IPlatformObject>((platformId) => { return Owner.AssignedPlatformInternal; });
            }
            //Get the custom maximal number of trials until reconnect gives up 
            IReadSettings readSettings = ServiceAccess.GetService<IReadSettings>();
            if(readSettings != null)
            {
                int customAutoReconnectWaitTimeInSec = readSettings.ReadInt32(sectionName, autoReconnectWaitTimeName, autoReconnectDefaultWaitTimeInSec);
                // Values below one interval are raised to it, and integer division then gives the
                // trial count: 25 s gives 5 trials, 3 s is raised to 5 and gives 1, and 27 s gives
                // 5. Without a settings service the field keeps its initial 5.
                customAutoReconnectWaitTimeInSec = customAutoReconnectWaitTimeInSec < singleWaitIntervalInSec ? singleWaitIntervalInSec : customAutoReconnectWaitTimeInSec;
                maximalCustomNumberOfTrials = customAutoReconnectWaitTimeInSec / singleWaitIntervalInSec;
            }
        }

        /// <summary>
        /// Handles user questions.
        /// </summary>
        /// <param name="name">the name of the question</param>
        /// <param name="args">the optional arguments</param>
        /// <returns>a value of <see cref="DownloadProceeding"/></returns>
        public override object Query(string name, params object[] args)
        {
            if (name == "ApplicationAlreadyLoaded")
            {
                // This question is answered here rather than by the platform steerer, and the
                // answer is always false.
                return false;
            }
            else if (name == "HardwareCompatibilityWarning" && args.Length > 2)
            {
                // The third argument carries the incompatibility flags; the length check above
                // guards this read.
                IncompatibilityClasses incompatibilityclass = (IncompatibilityClasses)args[2];
                if (counterNumberOfTrials < maximalCustomNumberOfTrials)
                {
                    //Mute to hw-initialized-event
                    int aIntervalInMs = singleWaitIntervalInSec * 1000;
                    Stopwatch watch = new Stopwatch();
                    watch.Start();
                    // A busy loop pumps Windows messages for one five-second interval, so events
                    // keep being processed while the thread waits; after that a complete download
                    // is requested again.
                    while (watch.ElapsedMilliseconds < aIntervalInMs)
                    {
                        Application.DoEvents();
                    }
                    watch.Stop();

                    counterNumberOfTrials++;
                    return DownloadProceeding.CompleteDownload;
                }
                else // if the maximal number of trials has been reached
                {
                    // Once the trials are spent, an invalid sub-id cancels; any other flag
                    // combination falls through to the platform steerer below.
                    if (incompatibilityclass.HasFlag(IncompatibilityClasses.InvalidSubId))
                    {
                        // subids can not ignored
                        return DownloadProceeding.Cancel;
                    }
                }
            }
            return this.PmSteerer.Query(name, args);

        }
    }
}
