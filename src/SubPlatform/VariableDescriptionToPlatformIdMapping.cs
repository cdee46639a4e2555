using System;
using System.Collections.Generic;

namespace torneTec.PlatformAdapterObjects.SubPlatform
{
    /// <summary>
    /// This class provides a mapping of variable descriptions to platform ids of
    /// a counter- or fft analyzer device substitute.
    /// </summary>
    internal class VariableDescriptionToPlatformIdMapping
    {
        /// <summary>
        /// The internal mapping.
        /// </summary>
        private Dictionary<Tuple<string, string>, string> platformToVariableDescription = new Dictionary<Tuple<string, string>, string>();
        /// <summary>
        /// Adds the given relation to the mapping.
        /// </summary>
        /// <param name="platformId">the platform id</param>
        /// <param name="variableDescriptionContainerName">the name of the variable description container</param>
        /// <param name="variableDescriptionPartName">the name of the variable description part</param>
        public void Add(string platformId, string variableDescriptionContainerName, string variableDescriptionPartName)
        {
            // Keyed by container name plus part name. Adding the same pair twice throws
            // ArgumentException.
            platformToVariableDescription.Add(new Tuple<string, string>(variableDescriptionContainerName, variableDescriptionPartName), platformId);
        }

        /// <summary>
        /// Gets the platform id to the given variable description.
        /// </summary>
        /// <param name="variableDescriptionContainerName">the name of the variable description container</param>
        /// <param name="variableDescriptionPartName">the name of the variable description part</param>
        /// <returns>the platform id of a substitutes device</returns>
        public string GetPlatformId(string variableDescriptionContainerName, string variableDescriptionPartName)
        {
            // An unknown pair throws KeyNotFoundException rather than returning null.
            return platformToVariableDescription[new Tuple<string, string>(variableDescriptionContainerName, variableDescriptionPartName)];
        }
    }
}
