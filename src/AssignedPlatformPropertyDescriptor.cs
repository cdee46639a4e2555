using System.ComponentModel;
using System.Linq;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Assignment;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;

namespace torneTec.PlatformAdapterObjects
{
  /// <summary>
  /// Property Descriptor that returns the property of the assigned platform, if the value is
  /// obtained from the extension
  /// </summary>
  public class AssignedPlatformPropertyDescriptor : PropertyDescriptor
  {
    /// <summary>
    /// The wrapped descriptor describes a property of the platform object. This class redirects
    /// reads and writes from the extension to its platform.
    /// </summary>
    private PropertyDescriptor originalDescriptor;
    /// <summary>
    /// The object that IsReadOnly inspects for the binding attribute. It may differ from the
    /// component later passed to GetValue or SetValue.
    /// </summary>
    private object obj;

    /// <summary>
    /// Constructor for an AssignedPlatformPropertyDescriptor
    /// </summary>
    /// <param name="originalDescriptor">The Original Property Descriptor</param>
    /// <param name="obj">The obj the the property is from</param>
    public AssignedPlatformPropertyDescriptor(PropertyDescriptor originalDescriptor, object obj)
        : base(originalDescriptor)
    {
      this.originalDescriptor = originalDescriptor;
      this.obj = obj;
    }

    /// <summary>
    /// When overridden in a derived class, returns whether resetting an object changes its value.
    /// </summary>
    /// <param name="component">The component to test for reset capability.</param>
    /// <returns>
    /// true if resetting the component changes its value; otherwise, false.
    /// </returns>
    public override bool CanResetValue(object component)
    {
      // Reset is never offered, and ResetValue does nothing, to match.
      return false;
    }

    /// <summary>
    /// When overridden in a derived class, gets the type of the component this property is bound to.
    /// </summary>
    /// <returns>
    /// A <see cref="T:System.Type" /> that represents the type of component this property is bound to.
    /// When the <see cref="M:System.ComponentModel.PropertyDescriptor.GetValue(System.Object)" /> or
    /// <see cref="M:System.ComponentModel.PropertyDescriptor.SetValue(System.Object,System.Object)" />
    /// methods are invoked, the object specified might be an instance of this type.
    /// </returns>
    public override System.Type ComponentType
    {
      get { return this.originalDescriptor.ComponentType; }
    }

    /// <summary>
    /// Gets the value of property of the assigned platform, if the component is an extension
    /// </summary>
    /// <param name="component">The compoenent to get the property value from</param>
    /// <returns>The value of the property if the component is an extension, otherwise null</returns>
    public override object GetValue(object component)
    {
      ExtensionNGBase extension = component as ExtensionNGBase;
      if (extension != null)
      {
        return this.originalDescriptor.GetValue(extension.AssignedPlatforms);
      }

      return null;
    }

    /// <summary>
    /// The members is read only if the the object has been modified from the the PropetyDescriptorFactory
    /// </summary>
    public override bool IsReadOnly
    {
      get
      {
        var attribute = this.originalDescriptor.Attributes.OfType<Visualization.PropertyGrid.DependencyInvokeBindingAttribute>().FirstOrDefault();
        if (attribute != null)
        {
          System.Reflection.PropertyInfo propertyToCheck = this.obj.GetType().GetProperty(attribute.PropertyName);
          if (propertyToCheck != null)
          {
            if (object.Equals(propertyToCheck.GetValue(obj), attribute.PropertyValue))
            {
              return false;
            }

            return true;
          }
        }
        // Without the binding attribute, or when the named property is not found, the wrapped
        // descriptor decides.
        return this.originalDescriptor.IsReadOnly;
      }
    }

    /// <summary>
    /// When overridden in a derived class, gets the type of the property.
    /// </summary>
    /// <returns>
    /// A <see cref="T:System.Type" /> that represents the type of the property.
    /// </returns>
    public override System.Type PropertyType
    {
      get { return this.originalDescriptor.PropertyType; }
    }

    /// <summary>
    /// When overridden in a derived class, resets the value for this property of the component.
    /// </summary>
    /// <param name="component">The component with the property value that is to be reset to the default value.</param>
    public override void ResetValue(object component)
    {
    }

    /// <summary>
    /// Sets the value of property of the assigned platform, if the component is an extension
    /// </summary>
    /// <param name="component">The compoenent to set the property value on</param>
    /// <param name="value">The value of the property</param>
    public override void SetValue(object component, object value)
    {
      ExtensionNGBase extension = component as ExtensionNGBase;

      if (extension != null)
      {
        // Components that are not extensions are ignored without error.
        this.originalDescriptor.SetValue(extension.AssignedPlatforms, value);
      }
    }

    /// <summary>
    /// When overridden in a derived class, determines a value indicating whether the value of this property needs to be persisted.
    /// </summary>
    /// <param name="component">The component with the property to be examined for persistence.</param>
    /// <returns>
    /// Allways false.
    /// </returns>
    public override bool ShouldSerializeValue(object component)
    {
      // The value belongs to the platform, so it is never persisted through this descriptor.
      return false;
    }
  }
}
