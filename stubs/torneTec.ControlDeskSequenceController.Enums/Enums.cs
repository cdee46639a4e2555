// Stand-in for the host's enums of torneTec.ControlDeskSequenceController.Enums; members that mean the same state share one value.

namespace torneTec.ControlDeskSequenceController.Enums
{
    public enum SequenceTypes
    {
        CreateNewByExamples,
        LoadExistingByExamples,
        Reload,
        ReloadWithNewDesktop,
        ReloadVariableDescription
    }
}
