namespace torneTec.PlatformAdapterObjects
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using torneTec.Common.Wizard;
    using torneTec.InterfaceDefinitions.PlatformManagement;
    using torneTec.InterfaceDefinitions.PlatformManagement.Assignment;
    using torneTec.PlatformObjects.Common;
    using torneTec.Visualization.PropertyGrid;

    /// <summary>
    /// Facade object for assignment info management.
    /// </summary>
    public interface IAssignmentInfoFacade : IWizardPane, IWizardInhibitNextPage, IWizardCaptionStringProvider, IWizardPaneFlowControl, IRestrictEnumeration, INotifyPropertyChanged, INotifyObjectChanged
    {
        /// <summary>
        /// Gets or sets the assignment info.
        /// </summary>
        /// <value>
        /// The assignment.
        /// </value>
        IAssignmentInfo AssignmentInfo
        {
            // The wizard pane and the change notifications it implements work on this assignment
            // object.
            get;
            set;
        }

        /// <summary>
        /// Assigns the platform.
        /// </summary>
        /// <param name="mode">The mode.</param>
        /// <param name="registerInfo">The register information.</param>
        void AssignFromRegisterInfo(PfmAssignmentMode mode, IPlatformRegisterInfo registerInfo);

        /// <summary>
        /// Serializes the specified stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <returns>
        ///   <c>true</c> if the serialization is done, <c>false</c> if something goes wrong.
        /// </returns>
        bool Serialize(object stream);

        /// <summary>
        /// Deserializes the stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <returns>
        ///   <c>true</c> if the deserialization is done, <c>false</c> if something goes wrong.
        /// </returns>
        bool Deserialize(object stream);

        /// <summary>
        /// Return true if the AssignmentInfoFacade is used for configure wizards.
        /// </summary>
        /// <returns>True if the AssignmentInfoFacade is used for configure wizards.</returns>
        bool IsConfigureWizard();
    }

    /// <summary>
    /// Constant values for property names of <see cref="AssignmentInfoFacade" />.
    /// </summary>
    internal static class PropertyNameConstantsFake
    {
        #region Constants
        /// <summary>
        /// Property name of property AssignmentAliasName.
        /// </summary>
        internal const string PropertyAssignmentAliasName = "AssignmentAliasName";

        /// <summary>
        /// Property name of property AssignmentMACAddress.
        /// </summary>
        internal const string PropertyAssignmentMACAddress = "AssignmentMACAddress";
        #endregion
    }
}
