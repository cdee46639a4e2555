// Stand-in for host types of torneTec.ControlDeskSequenceController.Interfaces: the members the library uses.
using System.Collections.Generic;
using torneTec.ControlDeskSequenceController.Enums;

namespace torneTec.ControlDeskSequenceController.Interfaces
{
    public interface ICSCContext
    {
        bool ContinueSequence { get; set; }
        ICSCMessages Messages { get; }
        /// <summary>The context of the sequence this one runs in; null at the top.</summary>
        ICSCContext Parent { get; }
        SequenceTypes SequenceType { get; }
    }

    /// <summary>The results a sequence step reports back to the sequence controller.</summary>
    public interface ICSCMessages
    {
        void AddMessage(int result);
    }

    public interface ISequenceController
    {
        ICSCContext CurrentContext { get; }
    }

    public interface ICSCContextReloadVariableDescription
    {
        Dictionary<string, string> MappingVariableDescriptionToPlatform { get; set; }
    }

    public interface ICSCStates
    {
        bool IsMeasuring { get; }
        bool IsOnline { get; }
    }

}
