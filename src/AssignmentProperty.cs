using System;
using System.ComponentModel;
using torneTec.Common.Serialization;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Assignment;
using torneTec.PlatformManagement.Foundation.Utils;

namespace torneTec.PlatformAdapterObjects
{
    /// <summary>
    /// This class represents an assignment property.
    /// </summary>
    public sealed class AssignmentProperty<T> : DisposableClass, IAssignmentProperty, IPlatformSerializationBase, ICloneable, INotifyPropertyChanged
    {
        // Fields
        private string propertyName;
        private T propertyValue;
        private Func<string, bool> isPropertyEditableFunctor;

        /// <summary>
        /// Constructor class AssignmentProperty
        /// Name and value of the property have to be set.
        /// The type of the property is calculated.
        /// </summary>
        /// <param name="propertyName">Name of the property</param>
        /// <param name="propertyValue">Value of the property</param>
        public AssignmentProperty(string propertyName, T propertyValue)
        {
            // Value types never fail this check, so only a null reference or an empty nullable
            // stops construction.
            if (propertyValue == null)
            {
                throw new ArgumentException();
            }

            this.propertyName = propertyName;
            this.propertyValue = propertyValue;
        }

        /// <summary>
        /// Gets or sets a functor which indicates if a property is editable or not.
        /// </summary>
        public Func<string, bool> IsPropertyEditableFunctor { get => isPropertyEditableFunctor; set => isPropertyEditableFunctor = value; }

        /// <summary>
        /// Gets a boolean value indication if a property is editable.
        /// If no property editable functor is set the value is always true.
        /// </summary>
        public bool IsEditable { get => isPropertyEditableFunctor == null || isPropertyEditableFunctor(propertyName); }

        /// <summary>
        /// Name of the Property.
        /// </summary>
        public string Name
        {
            get { return propertyName; }
        }

        /// <summary>
        /// The data type of the property.
        /// </summary>
        public Type Type
        {
            get { return typeof(T); }
        }

        /// <summary>
        /// The value of the property.
        /// </summary>
        public object Value
        {
            get { return propertyValue; }
            set
            {
                // The runtime type must equal T exactly; a subclass of T, a null or a boxed value
                // of another numeric type is rejected rather than converted.
                if (value != null && object.Equals(value.GetType(), Type))
                {
                    this.propertyValue = (T)value;
                    OnNotifyPropertyChanged(propertyName);
                }
                else
                {
                    throw new ArgumentException();
                }
            }
        }

        /// <summary>
        /// Retrieves the data which was serialized.
        /// </summary>
        /// <param name="stream">Serializer to deserialize from</param>
        /// <returns>True if success, false if not</returns>
        public bool Deserialize(object stream)
        {
            bool success = false;
            if (stream is IDSSerializeExt reader)
            {
                string name = propertyName;
                object value = null;
                // ReadData returns 0 on success; any other code leaves the current value untouched
                // and the method reports false.
                if (reader.ReadData(ref name, out value) == 0)
                {
                    // The cast throws if the stored value does not come back as a T, so the
                    // serializer must return the exact type.
                    propertyValue = (T)value;
                    success = true;
                }
            }
            return success;
        }

        /// <summary>
        /// Serializes the assignment property.
        /// </summary>
        /// <param name="stream">Serializer to serialize to</param>
        /// <returns>Always false</returns>
        public bool Serialize(object stream)
        {
            if (stream is IDSSerializeExt writer)
            {
                string sectionTag = "AssignmentProperty";
                if (writer.NewSection(sectionTag) == 0)
                {
                    writer.WriteData("Name", propertyName);
                    // The value is written as text via Convert.ToString, so reading it back relies
                    // on the reader restoring type T from this text.
                    writer.WriteData("Value", Convert.ToString(propertyValue));
                    writer.WriteData("Type", Type.ToString());
                    // The section is closed only when it was opened, keeping sections balanced.
                    writer.CloseSection();
                }
            }
            // The result does not reflect whether writing succeeded; callers cannot use it to
            // detect failure.
            return false;
        }

        public object Clone()
        {
            // The constructor rejects a null value, so the clone keeps the same null rule;
            // reference-type values are shared, not deep-copied.
            AssignmentProperty<T> clone = new AssignmentProperty<T>(propertyName, propertyValue);
            // The editability check is shared, so both copies answer IsEditable the same way.
            clone.IsPropertyEditableFunctor = this.IsPropertyEditableFunctor;

            return clone;
        }

        private void OnNotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Property changed event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected override void Dispose(bool disposing)
        {
            // OnDisposing runs at most once, even when Dispose is called repeatedly.
            if (!Disposed)
            {
                OnDisposing();
            }
            base.Dispose(disposing);
        }
    }
}
