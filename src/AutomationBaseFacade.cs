using torneTec.PlatformManagement.Foundation.Utils;

namespace torneTec.PlatformAdapterObjects
{
    /// <summary>
    /// This class provides support for automation of platform manager items.
    /// </summary>
    public class AutomationBaseFacade : DisposableClass
    {
        #region construction
        /// <summary>
        /// Constructor
        /// </summary>
        public AutomationBaseFacade()
        {
        }
        #endregion
    }
}
