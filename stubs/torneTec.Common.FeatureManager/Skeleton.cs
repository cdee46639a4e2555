// Stand-in for host types of torneTec.Common.FeatureManager: the members the library uses.
using System;
using System.Runtime.InteropServices;

namespace torneTec.Common.FeatureManager
{
    [Guid("6F1C2D3E-4A5B-4C6D-8E7F-9012A3B4C5D6")]
    public interface IDSFeatureManager
    {
        object GetFeatureValue(string arg0);
    }

}
