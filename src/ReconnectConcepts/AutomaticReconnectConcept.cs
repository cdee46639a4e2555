/*
 * Reports plug, unplug and reboot events of an extension's assigned platform to its message
 * handler and notifies the extension; subclasses override these per reconnect behavior. Online
 * activity is kept as an online transaction in the extension's feature manager.
 * StartOnlineActivity requests one for this platform and marks it finished at once.
 * StopOnlineActivity finishes the single open one it finds. Both helpers first move onto the
 * invoker's thread when needed, so their body runs there.
 */
namespace torneTec.PlatformAdapterObjects.ReconnectConcepts
{
    using System;
    using System.Linq;
    using Common.Automation;
    using Messages;
    using PlatformManagement.Automation;

    public abstract class AutomaticReconnectConcept
    {
        protected bool IsUnplugged { get; set; }

        public AutomaticReconnectConcept(ExtensionNGBase extension)
        {
            Extension = extension;
            // Each concept owns its own invoker, used here and by subclasses to marshal calls.
            this.StaInvoker = new STAInvoker();
        }

        protected ExtensionNGBase Extension { get; set; }
        protected STAInvoker StaInvoker { get; set; }

        /// <summary>
        /// Logs plugged event to message handler.
        /// </summary>
        /// <param name="bReboot">true if reboot</param>
        public virtual void Plugged(bool bReboot)
        {
            Extension.MsgHandler.SubmitMessage(new IDS_ASSIGNED_PLUG(Extension.PoDisplayName));

            Extension.OnPlatformPlugged();
        }

        /// <summary>
        /// Logs unplugged event to message handler.
        /// </summary>
        public virtual void Unplugged()
        {
            Extension.MsgHandler.SubmitMessage(new IDS_ASSIGNED_UNPLUG(Extension.PoDisplayName));

            Extension.OnPlatformUnplugged();
        }

        public virtual void Rebooted()
        {
            var rebootMessage = new IDS_ASSIGNED_REBOOT(Extension.PoDisplayName);
            // An active calibration turns the reboot notice into a yes/no question; otherwise it
            // is a plain OK dialog.
            rebootMessage.DialogFormat = (Extension.CalibrationState == PlatformCalibrationState.Active)
                ? torneTec.Common.MessageHandler.DialogFormat.YesNo
                : torneTec.Common.MessageHandler.DialogFormat.OK;
            Extension.MsgHandler.SubmitMessage(rebootMessage);
        }

        protected void StopOnlineActivity()
        {
            // When called from another thread, the method re-enters itself through the invoker and
            // returns, so the transaction lookup below runs only where InvokeRequired is false.
            if (StaInvoker.InvokeRequired)
            {
                StaInvoker.Call(StopOnlineActivity);
                return;
            }

            var transactions =
                ((torneTec.InterfaceDefinitions.PlatformManagement.ITransactionState)Extension.FeatureManager).GetTransactions(
                    x => x.Type == torneTec.InterfaceDefinitions.PlatformManagement.TransactionType.Online && x.AffectedPlatforms.Keys.Contains(Extension.PoName), false);

            // Only an exact single match is finished; with none or several online transactions for
            // this platform nothing changes.
            if (transactions.Count() == 1)
            {
                new torneTec.PlatformManagement.Foundation.Utils.TransactionHelper((torneTec.InterfaceDefinitions.PlatformManagement.ITransactionState)(Extension.FeatureManager), transactions.First().ID).FinishTransaction();
            }
        }

        protected void StartOnlineActivity()
        {
            if (StaInvoker.InvokeRequired)
            {
                StaInvoker.Call(StartOnlineActivity);
                return;
            }

            torneTec.InterfaceDefinitions.PlatformManagement.ITransactionState transactionState = Extension.FeatureManager as torneTec.InterfaceDefinitions.PlatformManagement.ITransactionState;
            Guid transactionID = Guid.Empty;
            if (transactionState.RequestTransaction(torneTec.InterfaceDefinitions.PlatformManagement.TransactionType.Online, new string[] { Extension.PoName }, out transactionID))
            {
                // A successful request can still return an empty id, and then there is no
                // transaction to mark finished.
                if (transactionID != Guid.Empty)
                {
                    transactionState.SetTransactionState(transactionID, torneTec.InterfaceDefinitions.PlatformManagement.TransactionState.Finished, new string[] { Extension.PoName });
                }
            }
        }
    }
}
