// Stand-in for the host's property grid order and help ids of the general settings (torneTec.PlatformBase).
namespace torneTec.PlatformBase
{
    public enum eCategoriesPropertyGridOrder
    {
        Common = 1000
    }

    public enum eGeneralSettingPropertyGridOrder
    {
        EnablePlatform = 100,
        EnableResynchronizePlatform = 200,
        AutomaticReconnect = 300,
        ResumeOnlineCalibrationBehavior = 400,
        MeasurementServiceFirst = 500,
        ModelExecutionMode = 600,
        DisplayStatusInformation = 700,
        DynamicProperties = 800
    }

    public enum eStartOnlineCalibrationBehaviorPropertyGridOrder
    {
        StartOnlineCalibrationBehavior = 350
    }

    public enum eGeneralSettingPropertyGridHelpId
    {
        EnablePlatform = 1,
        DynamicProperties
    }
}
