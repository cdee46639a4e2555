namespace torneTec.PlatformAdapterObjects
{
    /// <summary>
    /// Keys that a caller passes to IExtensionInformation to ask for one piece of display
    /// information.
    /// </summary>
    public enum ExtensionInformation
    {
        /// <summary>
        /// Returns the icon for the type
        /// </summary>
        TypeIcon,
        /// <summary>
        /// Returns the icon for the current state
        /// </summary>
        StateIcon,
        /// <summary>
        /// Returns a type description
        /// </summary>
        TypeDescription,
        /// <summary>
        /// Returns the name of the processor if a single extension is selected
        /// </summary>
        ProcessorName,
        NodeIcon,
        IsDiscontinued,
        Discontinued = IsDiscontinued,
        Time,
        RootModuleName,
        CommandCenterExists,
        PlatformState,
        MeasurementState,
        States = MeasurementState,
        EiIsvardescactive,
        ActiveVarDescGUIDs,
        ActiveApplicationIsLoaded,
        ApplicationFileDialogFilter,
        AssignedPlatformActiveApplication,
        AssignedPlatformApplications,
        SupportsAddApplication
    }


    /// <summary>
    /// Provides additional informations which can be displayed
    /// </summary>
    public interface IExtensionInformation
    {
        /// <summary>
        /// Returns true if there is information available otherwise false
        /// </summary>
        bool HasInformation(ExtensionInformation information);

        /// <summary>
        /// Returns the extension information for the information type.
        /// </summary>
        object GetInformation(ExtensionInformation information);
    }
}
