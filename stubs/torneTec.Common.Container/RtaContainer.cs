// Stand-in for the host's application container (.rta) library (torneTec.Common.Container.*): a container document
// whose parts are kept in one XML file, with the load, save and find commands the data logger uses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using torneTec.Common.Container.Foundation.Commands;

namespace torneTec.Common.Container.Foundation
{
    public interface IContentAccessor
    {
        void Load(Stream stream);

        T GetAs<T>();
    }

    public interface IContainerPart
    {
        IContentAccessor ContentAccessor { get; }

        string ExternalPath { get; set; }

        string ExternalAbsolutePath { get; }
    }

    public interface IContainerDocument
    {
        string Path { get; }

        IList<IContainerPart> Parts { get; }

        T GetCommand<T>() where T : class, ICommand;
    }

    public static class ContainerFoundationFactory
    {
        public static T CreateContainerDocument<T>(string path) where T : ContainerDocument, new()
        {
            return new T { Path = path };
        }
    }

    /// <summary>Content of a part: bytes loaded from a stream, or read from the part's external file.</summary>
    public class ContentAccessor : IContentAccessor
    {
        private readonly ContainerPart owner;

        public ContentAccessor(ContainerPart owner)
        {
            this.owner = owner;
        }

        public byte[] Bytes { get; set; }

        public void Load(Stream stream)
        {
            using (MemoryStream memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                Bytes = memory.ToArray();
            }
        }

        public T GetAs<T>()
        {
            if (typeof(T) != typeof(byte[]))
            {
                throw new NotSupportedException(typeof(T).FullName);
            }
            if (Bytes == null && File.Exists(owner.ExternalAbsolutePath))
            {
                Bytes = File.ReadAllBytes(owner.ExternalAbsolutePath);
            }
            return (T)(object)Bytes;
        }
    }

    public abstract class ContainerPart : IContainerPart
    {
        protected ContainerPart(IContainerDocument document)
        {
            Document = document;
            ContentAccessor = new ContentAccessor(this);
        }

        public IContainerDocument Document { get; }

        public IContentAccessor ContentAccessor { get; }

        public string ExternalPath { get; set; }

        public string ExternalAbsolutePath =>
            string.IsNullOrEmpty(ExternalPath) ? string.Empty
            : System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(Document.Path)), ExternalPath);

        public abstract string Kind { get; }

        public override string ToString() => $"{Kind} part '{ExternalPath}'";
    }

    public abstract class ContainerDocument : IContainerDocument
    {
        public string Path { get; set; }

        public IList<IContainerPart> Parts { get; } = new List<IContainerPart>();

        public T GetCommand<T>() where T : class, ICommand
        {
            return CreateCommand(typeof(T)) as T ?? throw new NotSupportedException(typeof(T).FullName);
        }

        protected virtual ICommand CreateCommand(Type commandType)
        {
            if (commandType == typeof(ILoadCommand))
            {
                return new LoadCommand(this);
            }
            if (commandType == typeof(ISaveCommand))
            {
                return new SaveCommand(this);
            }
            if (commandType == typeof(IFindCommand))
            {
                return new FindCommand(this);
            }
            return null;
        }

        /// <summary>The name of the top element of this kind of container file.</summary>
        protected internal abstract string RootName { get; }

        /// <summary>Reads the parts of a container file.</summary>
        protected internal abstract void Read(XElement root);

        protected internal abstract XElement Write();

        private sealed class LoadCommand : ILoadCommand
        {
            private readonly ContainerDocument document;

            public LoadCommand(ContainerDocument document)
            {
                this.document = document;
            }

            public string ContainerPath { get; set; }

            /// <summary>The container file, read once; null when it is missing, no XML, or of another kind.</summary>
            private XDocument TryLoad()
            {
                try
                {
                    XDocument file = File.Exists(ContainerPath) ? XDocument.Load(ContainerPath) : null;
                    return file?.Root.Name == document.RootName ? file : null;
                }
                catch (System.Xml.XmlException)
                {
                    return null;
                }
            }

            public bool CanExecute(bool silent) => TryLoad() != null;

            public bool Execute()
            {
                XDocument file = TryLoad();
                if (file == null)
                {
                    return false;
                }
                document.Parts.Clear();
                document.Read(file.Root);
                return true;
            }
        }

        private sealed class SaveCommand : ISaveCommand
        {
            private readonly ContainerDocument document;

            public SaveCommand(ContainerDocument document)
            {
                this.document = document;
            }

            public string ContainerPath { get; set; }

            /// <summary>Where the document goes: the path set on the command, or else the document's own.</summary>
            private string Target => string.IsNullOrEmpty(ContainerPath) ? document.Path : ContainerPath;

            public bool CanExecute(bool silent) => !string.IsNullOrEmpty(Target);

            public bool Execute()
            {
                if (!CanExecute(true))
                {
                    return false;
                }
                new XDocument(document.Write()).Save(Target);
                return true;
            }
        }

        /// <summary>Finds the document's parts that pass the filter; a kind of container may keep it to parts of one kind.</summary>
        protected class FindCommand : IFindCommand
        {
            private readonly ContainerDocument document;
            private readonly Func<IContainerPart, bool> kind;

            public FindCommand(ContainerDocument document, Func<IContainerPart, bool> kind = null)
            {
                this.document = document;
                this.kind = kind ?? (p => true);
            }

            public Func<IContainerPart, bool> PartFilter { get; set; }

            public IList<IContainerPart> FoundParts { get; private set; } = new List<IContainerPart>();

            public bool CanExecute(bool silent) => true;

            public bool Execute()
            {
                FoundParts = document.Parts.Where(kind).Where(PartFilter ?? (p => true)).ToList();
                return true;
            }
        }
    }
}

namespace torneTec.Common.Container.Foundation.Commands
{
    public interface ICommand
    {
        bool CanExecute(bool silent);

        bool Execute();
    }

    public interface ILoadCommand : ICommand
    {
        string ContainerPath { get; set; }
    }

    public interface ISaveCommand : ICommand
    {
        string ContainerPath { get; set; }
    }

    public interface IFindCommand : ICommand
    {
        Func<IContainerPart, bool> PartFilter { get; set; }

        IList<IContainerPart> FoundParts { get; }
    }
}
