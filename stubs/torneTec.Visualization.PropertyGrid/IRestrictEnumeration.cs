// Stand-in for the host's property grid interfaces (torneTec.Visualization.PropertyGrid).
using System;

namespace torneTec.Visualization.PropertyGrid
{
    /// <summary>Lets an object hide enum values from the property grid's choice list.</summary>
    public interface IRestrictEnumeration
    {
        bool IsValidEnumValue(string propertyName, Type enumType, object enumValue);
    }
}
