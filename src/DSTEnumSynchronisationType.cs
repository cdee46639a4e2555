/*
 * Names three synchronisation types; internal and hidden from COM by ComVisible(false).
 */
namespace torneTec.PlatformAdapterObjects
{
    using System.Runtime.InteropServices;

    [ComVisible(false)]
    internal enum DSTEnumSynchronisationType
    {
        DS_SYNCTYPE_RESET,
        DS_SYNCTYPE_GET_TIME,
        DS_SYNCTYPE_OFFLINE_GROUP
    }
}
