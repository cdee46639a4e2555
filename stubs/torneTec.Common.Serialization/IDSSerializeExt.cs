// Stand-in for the host's section stream (torneTec.Common.Serialization): nested named sections of keyed values kept
// as text, in memory, saved to or loaded from an XML file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace torneTec.Common.Serialization
{
    public interface IDSSerializeExt
    {
        /// <summary>Opens the child section of that name (a stream being written creates it when missing); with a null name, opens the next child not yet walked and returns its name. 0 on success.</summary>
        int OpenSection(ref string sectionName);

        /// <summary>Creates a child section and opens it. 0 on success.</summary>
        int NewSection(string sectionName);

        /// <summary>Returns to the parent section. 0 on success.</summary>
        int CloseSection();

        /// <summary>Reads the value of a key of the open section, as its text. 0 when the key is there.</summary>
        int ReadData(ref string key, out object value);

        /// <summary>Writes a value under a key of the open section. 0 on success.</summary>
        int WriteData(string key, object value);
        /// <summary>The name of the open section.</summary>
        string SectionName { get; }
    }

    /// <summary>The section stream; as the host's, it keeps each value as its invariant text (an enum as its number)
    /// and hands that text back. A new stream is written, a loaded one is read.</summary>
    public class DSSerializeExt : IDSSerializeExt
    {
        private const int Failed = unchecked((int)0x80004005);

        private sealed class Section
        {
            public Section(string name, Section parent)
            {
                Name = name;
                Parent = parent;
            }

            public string Name { get; }
            public Section Parent { get; }
            public List<Section> Children { get; } = new List<Section>();
            public List<KeyValuePair<string, string>> Values { get; } = new List<KeyValuePair<string, string>>();
            public int WalkIndex { get; set; }
        }

        private readonly Section root = new Section(string.Empty, null);
        private Section current;
        private bool writing = true;

        public DSSerializeExt()
        {
            current = root;
        }

        public int OpenSection(ref string sectionName)
        {
            Section child;
            if (sectionName == null)
            {
                if (current.WalkIndex >= current.Children.Count)
                {
                    current.WalkIndex = 0;
                    return Failed;
                }
                child = current.Children[current.WalkIndex++];
                sectionName = child.Name;
            }
            else
            {
                string name = sectionName;
                child = current.Children.FirstOrDefault(c => c.Name == name);
                if (child == null)
                {
                    return writing ? NewSection(name) : Failed;
                }
            }
            child.WalkIndex = 0;
            current = child;
            return 0;
        }

        public int NewSection(string sectionName)
        {
            if (sectionName == null)
            {
                return Failed;
            }
            Section child = new Section(sectionName, current);
            current.Children.Add(child);
            current = child;
            return 0;
        }

        public string SectionName => current.Name;

        public int CloseSection()
        {
            if (current.Parent == null)
            {
                return Failed;
            }
            current = current.Parent;
            return 0;
        }

        public int ReadData(ref string key, out object value)
        {
            string name = key;
            int index = current.Values.FindIndex(v => v.Key == name);
            value = index < 0 ? null : current.Values[index].Value;
            return index < 0 ? Failed : 0;
        }

        public int WriteData(string key, object value)
        {
            if (key == null)
            {
                return Failed;
            }
            string text = value is Enum number ? number.ToString("D") : value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
            int index = current.Values.FindIndex(v => v.Key == key);
            KeyValuePair<string, string> entry = new KeyValuePair<string, string>(key, text);
            if (index < 0)
            {
                current.Values.Add(entry);
            }
            else
            {
                current.Values[index] = entry;
            }
            return 0;
        }

        /// <summary>Writes every section and value to an XML file.</summary>
        public void Save(string path)
        {
            new XDocument(ToXml(root)).Save(path);
        }

        /// <summary>Reads a stream saved by <see cref="Save"/>; reading starts at the top section.</summary>
        public static DSSerializeExt Load(string path)
        {
            DSSerializeExt stream = new DSSerializeExt { writing = false };
            FromXml(XDocument.Load(path).Root, stream.root);
            return stream;
        }

        private static XElement ToXml(Section section)
        {
            XElement element = new XElement("Section", new XAttribute("Name", section.Name));
            foreach (KeyValuePair<string, string> value in section.Values)
            {
                // A null value has no text; the Null attribute tells it from an empty one.
                element.Add(new XElement("Value", new XAttribute("Key", value.Key), value.Value ?? (object)new XAttribute("Null", true)));
            }
            element.Add(section.Children.Select(ToXml));
            return element;
        }

        private static void FromXml(XElement element, Section section)
        {
            foreach (XElement value in element.Elements("Value"))
            {
                string text = value.Attribute("Null") == null ? value.Value : null;
                section.Values.Add(new KeyValuePair<string, string>((string)value.Attribute("Key"), text));
            }
            foreach (XElement child in element.Elements("Section"))
            {
                Section childSection = new Section((string)child.Attribute("Name"), section);
                section.Children.Add(childSection);
                FromXml(child, childSection);
            }
        }
    }
}
