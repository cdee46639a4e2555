using System.Collections.Generic;
using System.Linq;

using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.ProjectExperimentInternalLib5;

namespace torneTec.PlatformAdapterObjects.SubPlatform
{
    /// <summary>
    /// This class provide the variable description to platform id mapping
    /// of a given platforms.
    /// </summary>
    internal class VariableDescriptionToPlatformIdMappingProvider
    {
        /// <summary>
        /// The project manager from the pa experiment
        /// </summary>
        private IDSProjectManager projectManager;

        /// <summary>
        /// Creates an instance of the mapping provider.
        /// </summary>
        /// <param name="projectManager">the project manager which manages the experiment of the pa</param>
        public VariableDescriptionToPlatformIdMappingProvider(IDSProjectManager projectManager)
        {
            this.projectManager = projectManager;
        }

        /// <summary>
        /// Returns the mapping of the given platforms.
        /// </summary>
        /// <param name="subPlatforms">the platforms to provide with a mapping</param>
        /// <returns>the mapping</returns>
        public VariableDescriptionToPlatformIdMapping GetMapping(List<IPlatformObject> subPlatforms)
        {
            return GetFromNavigatorItem(subPlatforms);
        }

        /// <summary>
        /// Returns the mapping of the given platforms provided by the project manager
        /// </summary>
        /// <param name="subPlatforms">the platforms to provide with a mapping</param>
        /// <returns>the mapping</returns>
        private VariableDescriptionToPlatformIdMapping GetFromNavigatorItem(List<IPlatformObject> subPlatforms)
        {
            var mapping = new VariableDescriptionToPlatformIdMapping();
            foreach (var subPlatform in subPlatforms)
            {
                // Every sub-platform must be a PlatformBaseSubstitute with a parent navigator item
                // of type IDSNavigatorItem7, or this line throws.
                var platformNavigatorItem = (subPlatform as PlatformBaseSubstitute).GetParentNavigatorItemForVariableDescription(null) as IDSNavigatorItem7;
                // The navigator item's name is used as the platform id, not the platform object's
                // own id properties.
                var platformId = platformNavigatorItem.Name;
                var traceFileNavigatorItems = GetTraceFileNavigatorItems(platformNavigatorItem);

                foreach (var item in traceFileNavigatorItems)
                {
                    string variableDescriptionName = (string)((IDSNavigatorItem7)item).GetRestoreInfo("VariableDescriptionName");
                    string variableDescriptionPartName = ((IDSNavigatorItem7)item).DisplayName;
                    // If two trace files under the platforms share a description and part name,
                    // the mapping throws.
                    mapping.Add(platformId, variableDescriptionName, variableDescriptionPartName);
                }
            }
            return mapping;
        }

        /// <summary>
        /// Returns the trace file navigator items from a given platform
        /// </summary>
        /// <param name="platformNavigatorItem">the platform</param>
        /// <returns>the trace file navigator items</returns>
        private IDSNavigatorItems GetTraceFileNavigatorItems(IDSNavigatorItem7 platformNavigatorItem)
        {
            var filterItem = (IDSNavigatorItem7)this.projectManager.NewItem();
            // The filter item selects the child items that are passed to the mapping as trace
            // files.
            filterItem.Type = 34;
            return platformNavigatorItem.GetItems(filterItem, 4, 0);
        }
    }
}
