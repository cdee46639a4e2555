// Stand-in for the host's filtered property interface (torneTec.InterfaceDefinitions.PlatformManagement.Internal).
using System;
using System.Collections.Generic;

namespace torneTec.InterfaceDefinitions.PlatformManagement.Internal
{
    public interface IFilteredProperties
    {
        void SetProperties(Converter<Predicate<string>, IDictionary<string, object>> source);
    }
}
