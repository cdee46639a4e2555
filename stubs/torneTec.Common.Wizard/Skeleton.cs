// Stand-in for host types of torneTec.Common.Wizard (skeleton; members are added as the library uses them).
using System;

namespace torneTec.Common.Wizard
{
    [Flags]
    public enum SupportedPages
    {
        None = 0,
        Common = 1
    }

    /// <summary>Names the wizard pages the host shows for a platform class.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class WizardPagesAttribute : Attribute
    {
        public WizardPagesAttribute(SupportedPages pages)
        {
            Pages = pages;
        }

        public SupportedPages Pages { get; }
    }

}
