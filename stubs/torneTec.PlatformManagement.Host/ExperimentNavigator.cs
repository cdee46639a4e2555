// Stand-in for the host's experiment navigator: it shows a platform's experiment tree and gives each application node
// that comes into it an id, its file name and its folder in the experiment.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using torneTec.InterfaceDefinitions.PlatformManagement;

namespace torneTec.PlatformManagement.Host
{
    public class ExperimentNavigator
    {
        private readonly HashSet<IExperimentNode> shown = new HashSet<IExperimentNode>();
        private readonly Func<string> experimentFolder;
        private int lastId;

        public ExperimentNavigator(Func<string> experimentFolder)
        {
            this.experimentFolder = experimentFolder;
        }

        /// <summary>Shows the platform's tree: prepares the application nodes in it and each one added later.</summary>
        public void Show(IExperimentTree platform)
        {
            IExperimentNode root = platform.Root;
            if (shown.Add(root))
            {
                root.NodeModified += (sender, e) => e.AddedNodes.ToList().ForEach(Prepare);
            }
            root.Children.ToList().ForEach(Prepare);
        }

        private void Prepare(IExperimentNode node)
        {
            string filePath = node.GetProperty("FilePath")?.Value as string;
            if (node.NodeType != "LoadableApplication" || filePath == null || node.GetProperty("StoragePath").Value as string != string.Empty)
            {
                return;
            }
            node.UniqueID = node.UniqueID > 0 ? node.UniqueID : lastId + 1;
            lastId = Math.Max(lastId, node.UniqueID);
            node.SetProperty("Name", Path.GetFileName(filePath));
            node.SetProperty("NodeDisplayText", Path.GetFileName(filePath));
            node.SetProperty("StoragePath", Path.Combine(experimentFolder(), node.UniqueID.ToString()));
        }
    }
}
