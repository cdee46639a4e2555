#region Using Directives

using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformManagement.Foundation.Utils;

using System;
using System.ComponentModel;

#endregion

namespace torneTec.PlatformAdapterObjects
{
    /// <summary>
    /// Experimenttree node property
    /// </summary>
    public sealed class ExperimentNodeProperty:
        DisposableClass,
        IExperimentNodeProperty,
        INotifyPropertyChanged
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">Property name</param>
        /// <param name="initialValue">Initial value</param>
        /// <param name="type">Property type</param>
        /// <param name="isEditableFunctor">Callback function to determine editability</param>
        public ExperimentNodeProperty(string name, object initialValue, TypeCode type, Func<string, bool> isEditableFunctor)
        {
            // The initial value is converted to the type code, so an initial value that cannot be
            // converted makes the constructor throw.
            this.Name = name;
            this.isEditableFunctor = isEditableFunctor;
            this.value = Convert.ChangeType(initialValue, type);
            this.type = type;
        }

        /// <summary>
        /// Property type
        /// </summary>
        public TypeCode Type
        {
            get { return this.type; }
        }

        /// <summary>
        /// Flag to signal whether this property can be edited by the user.
        /// </summary>
        public bool IsEditable
        {
            get
            {
                // Without a callback the property is read-only, so SetValue always fails.
                if (this.isEditableFunctor == null)
                    return false;
                else
                    return this.isEditableFunctor(this.Name);
            }
        }

        /// <summary>
        /// Property name. This name has to be translatable from the current resource
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Current value
        /// </summary>
        public object Value 
        {
            get { return this.value; }
            private set
            {
                // The change event is raised only when the converted value is really different, so
                // setting the same value again returns true but sends no notification.
                if (object.Equals(this.value, value) == false)
                {
                    this.value = value;
                    this.OnPropertyChanged(this.Name);
                }
            }
        }

        /// <summary>
        /// Set the property value. This function will fail if IsEditable is false.
        /// Note that the value provided will be converted to the correct typecode.
        /// </summary>
        /// <param name="newValue">New value</param>
        /// <returns>Flag to indicate whether the value was changed</returns>
        public bool SetValue(object newValue)
        {
            bool valueChanged = false;
            if (this.IsEditable)
            {
                //NOTE: This function only accepts values that are IConvertible
                try
                {
                    newValue = Convert.ChangeType(newValue, this.type);
                    this.Value = newValue;
                    valueChanged = true;
                }
                catch (InvalidCastException)
                {
                    return false;
                }
                catch (ArgumentNullException)
                {
                    return false;
                }
                catch (FormatException)
                {
                    return false;
                }
                catch (OverflowException)
                {
                    return false;
                }
            }
            return valueChanged;
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }


        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Member Variables

        private Func<string, bool> isEditableFunctor;

        private object value;

        private TypeCode type;

        #endregion

        protected override void Dispose(bool disposing)
        {
            // Releasing the callback makes the property read-only after it is disposed.
            this.isEditableFunctor = null;
            base.Dispose(disposing);
        }
    }
}
