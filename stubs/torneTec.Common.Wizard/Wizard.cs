// Stand-in for the host's wizard interfaces (torneTec.Common.Wizard): the host's wizard calls these on its pages.
namespace torneTec.Common.Wizard
{
    public interface IWizardPane
    {
        void PaneEntered();
        void PaneLeft();
        void WizardCanceled();
        void WizardFinished();
    }

    public interface IWizardInhibitNextPage
    {
        bool IsSwitchToNextPageAllowed { get; }
    }

    public interface IWizardCaptionStringProvider
    {
        string CaptionString { get; }
    }

    public interface IWizardPaneFlowControl
    {
        bool IsConfigureWizard();
    }
}
