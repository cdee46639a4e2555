// Stand-in for host types of torneTec.Common.Wizard: the members the library uses.
using System;

namespace torneTec.Common.Wizard
{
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
