// Stand-in for the host's modern variable description model (torneTec.Common.VariableFramework.VariableDescriptionModel):
// a container of description parts with the SDF data of each part, kept in memory.
using System.Collections.Generic;

namespace torneTec.Common.VariableFramework.VariableDescriptionModel
{
    /// <summary>What the SDF file of a description part says about its platform and application.</summary>
    public class SdfData
    {
        public string PlatformType { get; set; }
        public int ApplicationNumber { get; set; }
        public int RtpIndex { get; set; }
    }

    public class FormatSpecificData
    {
        public SdfData SdfData { get; set; }
    }

    /// <summary>One part of a variable description, with the container it belongs to.</summary>
    public class VDVariableDescription
    {
        public string Name { get; set; }
        public FormatSpecificData FormatSpecificData { get; set; }
        public IVariableDescriptionContainer Container { get; set; }
        /// <summary>The legacy description (torneTec.Common.BasicVarDesc) this part stands for.</summary>
        public object Legacy { get; set; }
    }

    public interface IVariableDescriptionContainer
    {
        IList<VDVariableDescription> VariableDescriptions { get; }
    }

    public class VariableDescriptionContainer : IVariableDescriptionContainer
    {
        public IList<VDVariableDescription> VariableDescriptions { get; } = new List<VDVariableDescription>();

        /// <summary>Adds a part and makes this container its owner.</summary>
        public VDVariableDescription Add(VDVariableDescription part)
        {
            part.Container = this;
            VariableDescriptions.Add(part);
            return part;
        }
    }
}
