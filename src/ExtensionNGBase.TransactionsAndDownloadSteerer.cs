/*
 * Restarts a platform measurement by running the device's pre-start, start and post-start calls in
 * turn, and supplies a property-grid converter that lifts the properties of the assigned platform
 * object up into the parent object's own list. The converter hides the names in FilterProperties
 * from that lifted list. The same class part also answers the explicit FeatureManager access and
 * tells whether a transaction is a property change that concerns this platform.
 */
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.DAQServices;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformAdapterObjects.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace torneTec.PlatformAdapterObjects
{
    /// <summary>
    /// Defines the <see cref="ExtensionNGBase" />
    /// </summary>
    public abstract partial class ExtensionNGBase
    {
        /// <summary>
        /// This method restarts a measurement on the platform
        /// </summary>
        /// <param name="substitute"></param>
        /// <returns></returns>
        private int RestartMeasurement(PlatformBaseSubstitute substitute)
        {
            int hr = 0;
            string strErrMessage = string.Empty;
            object vParam = null;

            // Each stage runs only if the one before returned a non-negative code, and the first
            // negative code is returned unchanged; for example, a PreStart result of -1 skips both
            // later calls and becomes the method's result. The device is cast to
            // IDeviceMeasurement2 on every call, so a device without that interface throws
            // InvalidCastException at the first cast.
            hr = ((IDeviceMeasurement2)substitute.ComDevice).PreStartMeasurement(strErrMessage);
            if (hr >= 0)
            {
                hr = ((IDeviceMeasurement2)substitute.ComDevice).StartMeasurement(strErrMessage);
                if (hr >= 0)
                {
                    hr = ((IDeviceMeasurement2)substitute.ComDevice).PostStartMeasurement(vParam, strErrMessage);
                }
            }
            return hr;
        }

        #region InternalFields

        /// <summary>
        /// Defines the subModuleID
        /// </summary>
        private static int subModuleID = 1828;

        /// <summary>
        /// Defines the moduleName
        /// </summary>
        private static string moduleName = "PlatformAdapterObjects";

        /// <summary>
        /// Gets or sets the FilterProperties
        /// </summary>
        protected static string[] FilterProperties { get; set; } = new string[]
        {
            "PlatformType",
            "ProcessorName",
            "SingleStepTime",
            "AccelerationFactor",
            "BreakAtTime",
            "StopTime",
            "MemberOverview"
        };
        #endregion

        #region IExtensionSubstituteAccess Member

        /// <summary>
        /// Gets the FeatureManager
        /// </summary>
        IFeatureManager IExtensionSubstituteAccess.FeatureManager
        {
            // The explicit interface member hands back the class's own FeatureManager, so callers
            // through IExtensionSubstituteAccess see the same instance.
            get { return FeatureManager; }
        }

        #endregion


        #region Transaction
        /// <summary>
        /// get true if a PropertyChanged Transaction arrived
        /// for this platform
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        private bool IsPropertyChangedTransactionForThisPlatform(ITransaction x)
        {
            // The && short-circuits, so AffectedPlatforms is only read for PropertyChanged
            // transactions; a match needs a key equal to PoName exactly.
            return x.Type == TransactionType.PropertyChanged &&
                x.AffectedPlatforms.Keys.Contains(PoName);
        }
        #endregion

        #region ExtensionLocalDownloadSteerer
        /// <summary>
        /// Both delegates take one target and return an int status code, the same kind of code
        /// RestartMeasurement returns.
        /// </summary>
        private delegate int forDaqSystem(IDSDaqMPSystem daqSystem);

        private delegate int forSubstitute(PlatformBaseSubstitute subst);


        /// <summary>
        /// Defines the <see cref="ExperimentAdapterTypeconverter" />
        /// </summary>
        public class ExperimentAdapterTypeconverter : ExpandableObjectConverter
        {

            /// <summary>
            /// The GetProperties
            /// </summary>
            /// <param name="context">The context<see cref="ITypeDescriptorContext"/></param>
            /// <param name="value">The value<see cref="object"/></param>
            /// <param name="attributes">The attributes<see cref="Attribute[]"/></param>
            /// <returns>The <see cref="PropertyDescriptorCollection"/></returns>
            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
            {
                // Starts from the expandable properties the base converter finds on the object
                // being shown.
                PropertyDescriptorCollection propertyDescriptorCollection = base.GetProperties(context, value, attributes);
                List<PropertyDescriptor> descriptorList = new List<PropertyDescriptor>();

                foreach (PropertyDescriptor p in propertyDescriptorCollection)
                {
                    // AssignedPlatformXGrid never appears itself; when the object is not an
                    // ExtensionNGBase or the property's converter has no sub-properties, it is
                    // dropped together with all of its children.
                    if (p.Name == "AssignedPlatformXGrid")
                    {
                        if (value is ExtensionNGBase && p.Converter.GetPropertiesSupported())
                        {
                            // Each child property is wrapped with the assigned platform object, so
                            // reading or writing it in the grid acts on that object and not on the
                            // parent. For example, a child named StopTime is in FilterProperties
                            // and is left out, while any child whose name is not in that list
                            // shows at the top level.
                            foreach (PropertyDescriptor pd in p.Converter.GetProperties(p.GetValue(value)))
                            {
                                bool isInFilter = false;
                                if (FilterProperties.Contains(pd.Name)) isInFilter = true;
                                if (!isInFilter)
                                {
                                    descriptorList.Add(new AssignedPlatformPropertyDescriptor(pd, p.GetValue(value)));
                                }

                            }
                        }
                    }
                    else
                    {
                        // All other properties pass through unchanged, keeping their original
                        // order.
                        descriptorList.Add(p);
                    }
                }
                return new PropertyDescriptorCollection(descriptorList.ToArray());
            }
        }

        #endregion
    }
}
