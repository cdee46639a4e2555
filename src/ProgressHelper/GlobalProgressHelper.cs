using System;
using System.Collections.Generic;
using torneTec.Common.DataTypes;

namespace torneTec.PlatformAdapterObjects.ProgressHelper
{
    /// <summary>
    /// This is a helper class to simplify the progress.
    /// </summary>
    public class GlobalProgressHelper
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalProgressHelper"/> class.
        /// </summary>
        /// <param name="extension">The extension.</param>
        /// <param name="featureManager">The feature manager.</param>
        public GlobalProgressHelper(ExtensionNGBase extension, InterfaceDefinitions.PlatformManagement.IFeatureManager featureManager)
        {
            // The provider is fetched by name and cast directly, so a feature of another type
            // throws InvalidCastException here. A null result is kept, and every method below then
            // does nothing because each checks ProgressProvider first.
            ProgressProvider = (InterfaceDefinitions.PlatformManagement.Internal.IAdvancedProgressProvider)featureManager.GetFeature("ProgressbarProvider");
            Extension = extension;
            // Activities are registered only from this handler. Until the first
            // VaribleDescriptionChanged event the dictionary is empty, and StepSubActivityProgress
            // or SetDescription would throw KeyNotFoundException.
            Extension.VaribleDescriptionChanged += Extension_VaribleDescriptionChanged;
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="GlobalProgressHelper" /> class.
        /// </summary>
        ~GlobalProgressHelper()
        {
            Extension.VaribleDescriptionChanged -= Extension_VaribleDescriptionChanged;
        }

        /// <summary>
        /// Handles the VaribleDescriptionChanged event of the Extension.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        private void Extension_VaribleDescriptionChanged(object sender, VaribleDescriptionChangedEventArgs e)
        {
            // Both values null means the description was cleared. The cookies are detached and
            // nothing new is registered.
            if ((e.VariableDescription == null) && (e.Application == null))
            {
                UnregisterGlobalActivities();
                return;
            }

            RegisterGlobalActivities(e);
        }

        /// <summary>
        /// Registers the global activities.
        /// </summary>
        /// <param name="e">The <see cref="VaribleDescriptionChangedEventArgs"/> instance containing the event data.</param>
        private void RegisterGlobalActivities(VaribleDescriptionChangedEventArgs e)
        {
            // Re-registering would overwrite the keys and drop the old cookies without detaching
            // them, so the previous set is released first.
            if (activityToCookie.Count > 0)
            {
                // delete previous registered activity
                UnregisterGlobalActivities();
            }

            if (ProgressProvider != null)
            {
                // With an application set, only Prepare and LoadApplication are attached.
                // UpdateCalMemory exists only in the branch below, so stepping it in this mode
                // throws KeyNotFoundException. MPU and DPU each get every sub-activity with a
                // range of 100.
                if (e.Application != null)
                {
                    // component mode
                    activityToCookie[new Tuple<ComponentID, ProgressedSubActivities>(ComponentID.MPU, ProgressedSubActivities.Prepare)] = ProgressProvider.AttachToGlobalActivity(339, (int)ComponentID.MPU, "Prepare", 100);
                    activityToCookie[new Tuple<ComponentID, ProgressedSubActivities>(ComponentID.MPU, ProgressedSubActivities.LoadApplication)] = ProgressProvider.AttachToGlobalActivity(339, (int)ComponentID.MPU, "Load", 100);
                    activityToCookie[new Tuple<ComponentID, ProgressedSubActivities>(ComponentID.DPU, ProgressedSubActivities.Prepare)] = ProgressProvider.AttachToGlobalActivity(100, (int)ComponentID.DPU, "Prepare", 100);
                    activityToCookie[new Tuple<ComponentID, ProgressedSubActivities>(ComponentID.DPU, ProgressedSubActivities.LoadApplication)] = ProgressProvider.AttachToGlobalActivity(100, (int)ComponentID.DPU, "Load", 100);
                }
                else
                {
                    // firmware mode

                    // platform
                    activityToCookie[new Tuple<ComponentID, ProgressedSubActivities>(ComponentID.MPU, ProgressedSubActivities.Prepare)] = ProgressProvider.AttachToGlobalActivity(339, (int)ComponentID.MPU, "Prepare", 100);
                    // The MPU and DPU arguments match the branch above; only the extra
                    // UpdateCalMemory entries differ.
                    activityToCookie[new Tuple<ComponentID, ProgressedSubActivities>(ComponentID.MPU, ProgressedSubActivities.LoadApplication)] = ProgressProvider.AttachToGlobalActivity(339, (int)ComponentID.MPU, "Load", 100);
                    activityToCookie[new Tuple<ComponentID, ProgressedSubActivities>(ComponentID.MPU, ProgressedSubActivities.UpdateCalMemory)] = ProgressProvider.AttachToGlobalActivity(339, (int)ComponentID.MPU, "UpdateCalMemory", 100);

                    // processor
                    activityToCookie[new Tuple<ComponentID, ProgressedSubActivities>(ComponentID.DPU, ProgressedSubActivities.Prepare)] = ProgressProvider.AttachToGlobalActivity(100, (int)ComponentID.DPU, "Prepare", 100);
                    activityToCookie[new Tuple<ComponentID, ProgressedSubActivities>(ComponentID.DPU, ProgressedSubActivities.LoadApplication)] = ProgressProvider.AttachToGlobalActivity(100, (int)ComponentID.DPU, "Load", 100);
                    activityToCookie[new Tuple<ComponentID, ProgressedSubActivities>(ComponentID.DPU, ProgressedSubActivities.UpdateCalMemory)] = ProgressProvider.AttachToGlobalActivity(100, (int)ComponentID.DPU, "UpdateCalMemory", 100);
                }
            }
        }

        /// <summary>
        /// Unregisters the global activities.
        /// </summary>
        private void UnregisterGlobalActivities()
        {
            if (ProgressProvider != null)
            {
                // Each stored cookie goes back to the provider before the map is emptied, so a
                // later registration starts from zero entries.
                foreach (var activity in activityToCookie)
                {
                    ProgressProvider.DetachFromGlobalActivity(activity.Value);
                }

                activityToCookie.Clear();
            }
        }

        /// <summary>
        /// The Progress Provider
        /// </summary>
        private InterfaceDefinitions.PlatformManagement.Internal.IAdvancedProgressProvider ProgressProvider { get; set; }

        /// <summary>
        /// Register the global activities for the progress.
        /// </summary>
        private Dictionary<Tuple<ComponentID, ProgressedSubActivities>, int> activityToCookie = new Dictionary<Tuple<ComponentID, ProgressedSubActivities>, int>();

        /// <summary>
        /// Gets or sets the extension.
        /// </summary>
        /// <value>
        /// The extension.
        /// </value>
        private ExtensionNGBase Extension { get; set; }

        /// <summary>
        /// Gets a service from the service provider.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        protected T GetFromServiceProvider<T>()
        {
            // A new ServiceProvider is created on every call. The service is looked up by the GUID
            // of T's type.
            torneTec.Common.ServiceProviderInterfaces.ISpServiceProvider serviceProvider = new torneTec.Common.ServiceProvider.ServiceProvider();
            return (T)serviceProvider.GetService(typeof(T).GUID);
        }

        /// <summary>
        /// Steps the sub activity progress.
        /// </summary>
        /// <param name="activity">The activity.</param>
        /// <param name="iSteps">number of steps.</param>
        public void StepSubActivityProgress(ProgressedSubActivities activity, int iSteps)
        {
            if (ProgressProvider != null)
            {
                // Each step goes to both the MPU and the DPU cookie, so the two bars advance by
                // the same amount. The activity must be registered in the current mode.
                int cookie = activityToCookie[new Tuple<ComponentID, ProgressedSubActivities>(ComponentID.MPU, activity)];
                ProgressProvider.Step(cookie, iSteps);
                cookie = activityToCookie[new Tuple<ComponentID, ProgressedSubActivities>(ComponentID.DPU, activity)];
                ProgressProvider.Step(cookie, iSteps);
            }
        }

        /// <summary>
        /// Sets the display description.
        /// </summary>
        /// <param name="activity">The activity.</param>
        /// <param name="description">The description.</param>
        public void SetDescription(ProgressedSubActivities activity, string description)
        {
            if (ProgressProvider != null)
            {
                // The description is mirrored to both components in the same way. A missing key
                // throws before either one changes.
                int cookie = activityToCookie[new Tuple<ComponentID, ProgressedSubActivities>(ComponentID.MPU, activity)];
                ProgressProvider.ChangeDescription(cookie, description);

                cookie = activityToCookie[new Tuple<ComponentID, ProgressedSubActivities>(ComponentID.DPU, activity)];
                ProgressProvider.ChangeDescription(cookie, description);
            }
        }
    }
}
