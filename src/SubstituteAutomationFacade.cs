/*
 * Holds the substitute object for automation, hidden from property browsers.
 */
using System.ComponentModel;

namespace torneTec.PlatformAdapterObjects
{
    public class SubstituteAutomationFacade
    {
        [Browsable(false)]
        public PlatformBaseSubstitute AutomatedObject { get; set; }
    }
}
