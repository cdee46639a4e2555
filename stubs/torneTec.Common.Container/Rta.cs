// Stand-in for the host's application container (.rta) parts (torneTec.Common.Container.Rta): data logging
// configuration and template parts of an application, kept in the container file with their content.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using torneTec.Common.Container.Foundation;
using torneTec.Common.Container.Foundation.Commands;

namespace torneTec.Common.Container.Rta
{
    public interface IDataLoggingContainerPart : IContainerPart
    {
        long? ApplicationNumber { get; }
    }

    public interface IDataLoggingConfigContainerPart : IDataLoggingContainerPart
    {
    }

    public interface IDataLoggingTemplateContainerPart : IDataLoggingContainerPart
    {
    }

    /// <summary>Finds every data logging part of the container.</summary>
    public interface IDataLoggingFindCommand : IFindCommand
    {
    }

    public class RtaContainerDocument : ContainerDocument
    {
        protected internal override string RootName => "RtaContainer";

        protected override ICommand CreateCommand(Type commandType)
        {
            if (commandType == typeof(IDataLoggingFindCommand))
            {
                return new DataLoggingFindCommand(this);
            }
            return base.CreateCommand(commandType);
        }

        protected internal override void Read(XElement root)
        {
            foreach (XElement element in root.Elements("Part"))
            {
                DataLoggingPart part = (string)element.Attribute("Kind") == "DataLoggingTemplate"
                    ? new DataLoggingTemplatePart(this, (string)element.Attribute("ApplicationId"))
                    : (DataLoggingPart)new DataLoggingConfigPart(this, (string)element.Attribute("ApplicationId"));
                part.ExternalPath = (string)element.Attribute("ExternalPath");
                ((ContentAccessor)part.ContentAccessor).Bytes = Convert.FromBase64String(element.Value);
                Parts.Add(part);
            }
        }

        protected internal override XElement Write()
        {
            XElement root = new XElement(RootName);
            foreach (DataLoggingPart part in Parts.OfType<DataLoggingPart>())
            {
                root.Add(new XElement("Part",
                    new XAttribute("Kind", part.Kind),
                    new XAttribute("ApplicationId", part.ApplicationId ?? string.Empty),
                    new XAttribute("ExternalPath", part.ExternalPath ?? string.Empty),
                    Convert.ToBase64String(part.ContentAccessor.GetAs<byte[]>() ?? new byte[0])));
            }
            return root;
        }

        private sealed class DataLoggingFindCommand : FindCommand, IDataLoggingFindCommand
        {
            public DataLoggingFindCommand(RtaContainerDocument document) : base(document, p => p is IDataLoggingContainerPart)
            {
            }
        }
    }

    public abstract class DataLoggingPart : ContainerPart, IDataLoggingContainerPart
    {
        protected DataLoggingPart(IContainerDocument document, string applicationId)
            : base(document)
        {
            ApplicationId = applicationId;
        }

        public string ApplicationId { get; }

        public long? ApplicationNumber => long.TryParse(ApplicationId, out long number) ? number : (long?)null;
    }

    public class DataLoggingConfigPart : DataLoggingPart, IDataLoggingConfigContainerPart
    {
        public DataLoggingConfigPart(IContainerDocument document, string applicationId)
            : base(document, applicationId)
        {
        }

        public override string Kind => "DataLoggingConfig";
    }

    public class DataLoggingTemplatePart : DataLoggingPart, IDataLoggingTemplateContainerPart
    {
        public DataLoggingTemplatePart(IContainerDocument document, string applicationId)
            : base(document, applicationId)
        {
        }

        public override string Kind => "DataLoggingTemplate";
    }
}

namespace torneTec.Common.Container.Rta.Implementation
{
    public static class RtaContainerFactory
    {
        /// <summary>Adds a configuration part named after the template; its file in the container's folder ends in .DLC.JSON.</summary>
        public static IDataLoggingConfigContainerPart CreateDataLoggingConfigContainerPart(RtaContainerDocument document, string applicationId, string name, string folder)
        {
            DataLoggingConfigPart part = new DataLoggingConfigPart(document, applicationId) { ExternalPath = Path.Combine(folder, name + ".DLC.JSON") };
            document.Parts.Add(part);
            return part;
        }

        /// <summary>Adds a template part; its content is read from its external file when the container is saved.</summary>
        public static IDataLoggingTemplateContainerPart CreateDataLoggingTemplateContainerPart(RtaContainerDocument document, string applicationId, string name, string folder)
        {
            DataLoggingTemplatePart part = new DataLoggingTemplatePart(document, applicationId) { ExternalPath = Path.Combine(folder, name + ".MF4") };
            document.Parts.Add(part);
            return part;
        }
    }
}
