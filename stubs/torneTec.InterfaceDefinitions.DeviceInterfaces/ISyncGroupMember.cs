// Stand-in for the host's synchronization interface of devices (torneTec.InterfaceDefinitions.DeviceInterfaces).
namespace torneTec.InterfaceDefinitions.DeviceInterfaces
{
    /// <summary>A device or DAQ system that takes part in a sync group with one master reference clock.</summary>
    public interface ISyncGroupMember
    {
        bool HasMasterReferenceClock { get; }
        bool SyncGroupMaster { get; set; }
        bool SyncGroupMember { get; set; }
        bool UseSimTimestamps { get; set; }
        bool UseTimeStampRounding { get; set; }
        int getReferenceClock(ref object referenceClock);
        void disableMasterReferenceClock();
        void enableMasterReferenceClock(object masterReferenceClock);
    }
}
