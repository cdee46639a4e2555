using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Assignment;

namespace torneTec.PlatformAdapterObjects
{
    /// <summary>
    /// Defines the <see cref="PlatformAssignmentData" />
    /// </summary>
    public sealed class PlatformAssignmentData
    {
        ///<summary>
        ///Gets or sets the RegisterInfo
        ///</summary>
        public IPlatformRegisterInfo RegisterInfo { get; set; }

        /// <summary>
        /// Gets or sets the Platform
        /// </summary>
        public IPlatformObject Platform { get; set; }

        /// <summary>
        /// Gets or sets the Mode
        /// </summary>
        public PfmAssignmentMode Mode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether AutoDetected
        /// </summary>
        public bool AutoDetected { get; set; }

        /// <summary>
        /// Gets or sets the AssignmentInfo
        /// </summary>
        public IAssignmentInfo AssignmentInfo { get; set; }
    }
}
