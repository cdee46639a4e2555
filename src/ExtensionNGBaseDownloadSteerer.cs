/*
 * Steers application downloads for an ExtensionNGBase by passing almost every query on to a
 * steerer made by the assigned platform. That steerer is an automation one or an interactive one,
 * depending on the automation flag at construction. Two query names are answered here instead, and
 * each records a DownloadResult. For a terminated application on a platform that is not
 * calibrated, an interactive steerer's message wrapper asks the user whether to reload.
 */
using torneTec.Common.MessageHandler;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
using torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.Foundation;
using torneTec.PlatformManagement.PlatformObjects;
using torneTec.PlatformManagement.PlatformObjects.DownloadManager;
using torneTec.PlatformManagement.PlatformObjects.Messages;

namespace torneTec.PlatformAdapterObjects
{
    /// <summary>
    /// Defines the <see cref="ExtensionNGBaseDownloadSteerer" />
    /// </summary>
    public class ExtensionNGBaseDownloadSteerer : BaseDownloadSteerer
    {
        #region Private methods

        /// <summary>
        /// Gets or sets the PmSteerer
        /// </summary>
        protected IDownloadSteerer PmSteerer { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExtensionNGBaseDownloadSteerer"/> class.
        /// </summary>
        public ExtensionNGBaseDownloadSteerer(ExtensionNGBase owner)
        {
            // Owner must be set first because the factory check reads its assigned platform; if
            // that platform is not an IDownloadSteererFactory, PmSteerer stays null, yet every
            // delegating path of Query uses it.
            Owner = owner;

            if (Owner.AssignedPlatformInternal is IDownloadSteererFactory factory)
            {
                // Automation asks for a steerer that does not load the application, and
                // interactive use asks for an interactive one; the as cast leaves PmSteerer null
                // if the factory returns something that is not an IDownloadSteerer.
                if (torneTec.Common.Automation.AutomationFlag.IsAutomated)
                    PmSteerer = factory.NewAutomationDownloadSteerer(LoadOption.DontLoadApplication) as IDownloadSteerer;
                else
                    PmSteerer = factory.NewInteractiveDownloadSteerer(LoadOption.Interactive) as IDownloadSteerer;
            }
        }
        /// <summary>
        /// Gets the Owner
        /// </summary>
        protected ExtensionNGBase Owner { get; set; }
        #endregion

        #region IDownloadSteerer

        /// <summary>
        /// The Query
        /// </summary>
        /// <param name="name">The name<see cref="string"/></param>
        /// <param name="args">The args<see cref="object[]"/></param>
        /// <returns>The <see cref="object"/></returns>
        public override object Query(string name, params object[] args)
        {
            switch (name)
            {
                case "ApplicationAlreadyLoaded":
                    {
                        // An already loaded application is never reloaded, and this answer does
                        // not consult PmSteerer.
                        DownloadResult = DownloadResult.AlreadyLoaded;
                        return false;
                    }
                case "ApplicationAlreadyLoadedTerminated":
                    {
                        // A calibrated owner cancels outright; otherwise the break leads to the
                        // reload question below.
                        if (Owner.CalibrationState == PlatformCalibrationState.Calibrated)
                        {
                            DownloadResult = DownloadResult.Canceled;
                            return false;
                        }
                        break;
                    }
                default:
                    {
                        // Any other query name is answered only by the platform's steerer.
                        return PmSteerer.Query(name, args);
                    }
            }


            if (PmSteerer is InteractiveDownloadSteerer2)
            {
                // Expects at least two arguments, with args[1] as the application name; that name
                // serves both as the message argument and as its module name.
                string appName = args[1] as string;
                BaseMessage BmAdo = BasePlatformNG.NewMessageWithModuleName(new QuestReloadTerminated(
                  args[0] as string,
                  appName
                  ),
                  appName);

                DialogResultCode retVal = (DialogResultCode)(PmSteerer as BaseDownloadSteererNG).MessageWrapper.Submit(BmAdo);

                // Yes gives Success and true, so the application is reloaded; No keeps the loaded
                // one as AlreadyLoaded; any other code counts as Canceled.
                switch (retVal)
                {
                    case DialogResultCode.Yes:
                        {
                            DownloadResult = DownloadResult.Success;
                            return true;
                        }
                    case DialogResultCode.No:
                        {
                            DownloadResult = DownloadResult.AlreadyLoaded;
                            return false;
                        }
                    default:
                        {
                            DownloadResult = DownloadResult.Canceled;
                            return false;
                        }
                }
            }
            else
            {
                // A steerer that is not interactive answers the terminated-application question
                // itself.
                return PmSteerer.Query(name, args);
            }
        }

        #endregion
    }
}
