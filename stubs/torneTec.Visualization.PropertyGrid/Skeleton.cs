// Stand-in for the host's property grid attributes and editors (torneTec.Visualization.PropertyGrid).
using System;
using System.Drawing.Design;
using System.Linq;
using System.Reflection;
using System.ComponentModel;

namespace torneTec.Visualization.PropertyGrid
{
    /// <summary>Looks a text up in a resource class by key; the key itself where the class or key is not there.</summary>
    internal static class LocalizedText
    {
        public static string Get(string key, string resourceClass)
        {
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(resourceClass, false)).FirstOrDefault(t => t != null);
            PropertyInfo property = type?.GetProperty(key, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            return property?.GetValue(null, null) as string ?? key;
        }
    }

    public class LocalizableDisplayNameAttribute : DisplayNameAttribute
    {
        public LocalizableDisplayNameAttribute(string resourceKey, string resourceClass, string assemblyName)
            : base(LocalizedText.Get(resourceKey, resourceClass))
        {
        }
    }

    public class LocalizableDescriptionAttribute : DescriptionAttribute
    {
        public LocalizableDescriptionAttribute(string resourceKey, string resourceClass, string assemblyName)
            : base(LocalizedText.Get(resourceKey, resourceClass))
        {
        }
    }

    public class LocalizableCategoryAttribute : CategoryAttribute
    {
        public LocalizableCategoryAttribute(string resourceKey, string resourceClass, string assemblyName)
            : this(resourceKey, resourceClass, assemblyName, 0)
        {
        }

        public LocalizableCategoryAttribute(string resourceKey, string resourceClass, string assemblyName, int order)
            : base(LocalizedText.Get(resourceKey, resourceClass))
        {
            Order = order;
        }

        public int Order { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class SortOrderAttribute : Attribute
    {
        public SortOrderAttribute(int order)
        {
            Order = order;
        }

        public int Order { get; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Class)]
    public class HelpIDAttribute : Attribute
    {
        public HelpIDAttribute(int helpId)
        {
            HelpId = helpId;
        }

        public int HelpId { get; }
    }

    /// <summary>Makes a property editable only while the named boolean property of the same object has the given value.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DependencyInvokeBindingAttribute : Attribute
    {
        public DependencyInvokeBindingAttribute(string propertyName, bool value)
        {
            PropertyName = propertyName;
            Value = value;
        }

        public string PropertyName { get; }

        public bool Value { get; }

        /// <summary>The value the named property must hold for the property to be editable.</summary>
        public object PropertyValue => Value;
    }

    /// <summary>The grid's enum editor that offers only the values the object's IRestrictEnumeration allows.</summary>
    public class RestrictedEnumUITypeEditor : UITypeEditor
    {
    }

}
