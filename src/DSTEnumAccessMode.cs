namespace torneTec.PlatformAdapterObjects
{
    /// <summary>
    /// Enumeration for the access mode of a property with respect to the platform state.
    /// </summary>
    public enum DSTEnumAccessMode
    {
        /// <summary>
        /// Property access is read only.
        /// </summary>
        DS_READ_ONLY,

        /// <summary>
        /// Property access is read/write.
        /// </summary>
        /// <remarks>
        /// The returned value (e.g. false/"black") is usually provided by the cached value in the object model. E.g. if the property applied for 
        /// PlatformBase, it is retrieved by querying the HIL API DLL, which reflects the PlatformOnline state. In case the calibration state is 
        /// entered via PlatformOffline API, the PlatformBase mode might be "CalMemPrepared" where the mode is usually set in the platform as well, 
        /// but not refreshed in the model.
        /// Example:
        /// Platform mode states from DEVICE API's point ov view (HIL API is the latter part).
        /// | TheSys state			| hClass: TheSys->Platform							| hClass: TheSys->Platform->PlatformOnline* |
        /// |-----------------------|---------------------------------------------------|-------------------------------------------|
        /// | Offline				| hClass: TheSys->Platform (alt: 0x00000000)		| None										|
        /// | MEASURING				| hClass: TheSys->Platform->PlatformOnline			| hClass: TheSys->Platform->PlatformOnline->Measure* |
        /// | MEASUREPREPARED		| (same as 'MEASURING')								| dito (?)									|
        /// | CALIBRATION			| hClass: TheSys->Platform (alt: 0x00000000)		| dito (?)									|
        /// | CALMEMPREPARED			| (same as 'CALIBRATION')							| hClass: TheSys->Platform->PlatformOffline->CalMemPrepared* |
        /// </remarks>
        DS_READ_WRITE,

        /// <summary>
        /// Property access is read/write but is not shown on the user interface.
        /// </summary>
        DS_READ_WRITE_NO_EDIT
    }
}
