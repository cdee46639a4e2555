// Stand-in for the host's variables management (torneTec.ControlDesk.VariablesManagementInterfaces): the active
// experiment's platforms and their variable descriptions, and the converter between the legacy and modern models.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using torneTec.Common.BasicVarDesc;
using torneTec.Common.VariableFramework.VariableDescriptionModel;
using torneTec.ControlDesk.VariablesManagementInterfaces.Model;

namespace torneTec.ControlDesk.VariablesManagementInterfaces
{
    /// <summary>A platform of the active experiment.</summary>
    public interface IExperimentPlatform
    {
        IVariableDescription ActiveVariableDescription { get; }
    }

    public interface IExperiment
    {
        IDictionary<string, IExperimentPlatform> Platforms { get; }
    }

    public interface IVarDescWrapperConverter
    {
        /// <summary>The modern part that stands for a legacy description; null when it is unknown.</summary>
        VDVariableDescription GetModernForLegacy(object legacyVariableDescription);

        /// <summary>The container of the modern parts that stand for a legacy description or group.</summary>
        IVariableDescriptionContainer GetContainerForLegacy(object legacyVariableDescription);
    }

    [Guid("5B0D2C61-0E4A-4D9B-9F0E-6A7B6C1D2E01")]
    public interface IVariablesManagement
    {
        IExperiment ActiveExperiment { get; }
        IVarDescWrapperConverter VarDescWrapperConverter { get; }
    }

    [Guid("5B0D2C61-0E4A-4D9B-9F0E-6A7B6C1D2E02")]
    public interface IVariablesManagementToolAutomationProvider
    {
        object GetActiveVariableDescription(IVariableDescription variableDescription);
        object GetVariableDescriptions(IExperimentPlatform platform, string memberName = null);
    }

    public class ExperimentPlatform : IExperimentPlatform
    {
        public IVariableDescription ActiveVariableDescription { get; set; }
    }

    public class Experiment : IExperiment
    {
        public IDictionary<string, IExperimentPlatform> Platforms { get; } = new Dictionary<string, IExperimentPlatform>();
    }

    /// <summary>The host's variables management: the active experiment and the descriptions put into it.</summary>
    public class VariablesManagement : IVariablesManagement, IVarDescWrapperConverter, IVariablesManagementToolAutomationProvider
    {
        private readonly List<IVariableDescription> descriptions = new List<IVariableDescription>();

        public IExperiment ActiveExperiment { get; } = new Experiment();

        /// <summary>By platform id: the mapping of member names to part names that the platform gave back when its description was taken away, for its next one.</summary>
        public Dictionary<string, Dictionary<string, string>> Mappings { get; } = new Dictionary<string, Dictionary<string, string>>();

        public IVarDescWrapperConverter VarDescWrapperConverter => this;

        /// <summary>
        /// Makes a description as loading its files does and registers it: one part gives a single description,
        /// more parts a group of descriptions, one a processor, with the real-time processor indexes in their order.
        /// Each part gets the given rasters (name and sampling period in seconds).
        /// </summary>
        public VariableDescription CreateVariableDescription(string name, string sdfPlatformType, IList<string> partNames, IList<(string Name, double Rate)> rasters)
        {
            VariableDescriptionContainer container = new VariableDescriptionContainer();
            VariableDescription description = new VariableDescription { Container = container };
            VariableDescriptionGroupClass group = partNames.Count > 1 ? new VariableDescriptionGroupClass() : null;
            if (group != null)
            {
                group.InformationData.Name = name;
                description.VarDescWrapper = group;
            }
            for (int index = 0; index < partNames.Count; index++)
            {
                VariableDescriptionClass part = new VariableDescriptionClass();
                part.InformationData.Name = group == null ? name : partNames[index];
                foreach ((string rasterName, double rate) in rasters)
                {
                    part.Rasters.Add(new RasterInfoClass { Name = rasterName, Rate = rate, RasterID = part.Rasters.Count + 1 });
                }
                container.Add(new VDVariableDescription
                {
                    Name = partNames[index],
                    Legacy = part,
                    FormatSpecificData = new FormatSpecificData { SdfData = new SdfData { PlatformType = sdfPlatformType, ApplicationNumber = 1, RtpIndex = index } }
                });
                if (group != null)
                {
                    group.Add(part);
                    description.Parts.Add(new VariableDescription { Container = container, VarDescWrapper = part });
                }
                else
                {
                    description.VarDescWrapper = part;
                }
            }
            Register(description);
            return description;
        }

        /// <summary>Names each part of a description after the member platform (by id) whose device holds the part.</summary>
        public void MapParts(IVariableDescription description, IEnumerable<(string Id, object Part)> members)
        {
            foreach (VariableDescription part in description?.SubVariableDescriptions.OfType<VariableDescription>() ?? Enumerable.Empty<VariableDescription>())
            {
                part.MemberPlatformId = members.FirstOrDefault(m => ReferenceEquals(m.Part, part.VarDescWrapper)).Id;
            }
        }

        /// <summary>Makes a description known to the converter.</summary>
        private void Register(IVariableDescription description)
        {
            descriptions.Add(description);
            descriptions.AddRange(description.SubVariableDescriptions);
        }

        public VDVariableDescription GetModernForLegacy(object legacyVariableDescription)
        {
            return descriptions.Where(d => d.Container != null)
                .SelectMany(d => d.Container.VariableDescriptions)
                .FirstOrDefault(p => ReferenceEquals(p.Legacy, legacyVariableDescription));
        }

        public IVariableDescriptionContainer GetContainerForLegacy(object legacyVariableDescription)
        {
            return descriptions.FirstOrDefault(d => ReferenceEquals(d.VarDescWrapper, legacyVariableDescription))?.Container;
        }

        public object GetActiveVariableDescription(IVariableDescription variableDescription) => variableDescription?.VarDescWrapper;

        public object GetVariableDescriptions(IExperimentPlatform platform, string memberName = null)
        {
            IVariableDescription active = platform?.ActiveVariableDescription;
            if (active == null || memberName == null)
            {
                return active?.VarDescWrapper;
            }
            return active.SubVariableDescriptions.FirstOrDefault(s => s.MemberPlatformId == memberName)?.VarDescWrapper;
        }
    }
}

namespace torneTec.ControlDesk.VariablesManagementInterfaces.Model
{
    /// <summary>A variable description of the experiment: its modern container and its legacy form.</summary>
    public interface IVariableDescription
    {
        IVariableDescriptionContainer Container { get; }
        IVDVariableDescription VarDescWrapper { get; }
        IEnumerable<IVariableDescription> SubVariableDescriptions { get; }
        /// <summary>For a part of a multi-processor description: the member platform it is put on.</summary>
        string MemberPlatformId { get; }
    }

    public class VariableDescription : IVariableDescription
    {
        public IVariableDescriptionContainer Container { get; set; }
        public IVDVariableDescription VarDescWrapper { get; set; }
        public List<IVariableDescription> Parts { get; } = new List<IVariableDescription>();
        public IEnumerable<IVariableDescription> SubVariableDescriptions => Parts;
        public string MemberPlatformId { get; set; }
    }
}
