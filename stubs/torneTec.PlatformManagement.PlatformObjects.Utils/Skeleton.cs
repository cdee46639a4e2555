// Stand-in for the host's platform XML parser (torneTec.PlatformManagement.PlatformObjects.Utils): reads the context
// menus of node types from menu XML (<ExperimentNodes><Node Type=".."><MenuItem ID=".." Text=".."> with nested items).
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace torneTec.PlatformManagement.PlatformObjects.Utils
{
    public class NodeContextMenu
    {
        public List<NodeContextMenuItem> Items { get; } = new List<NodeContextMenuItem>();

        public IEnumerable<NodeContextMenuItem> MenuItems => Items;
    }

    public class NodeContextMenuItem
    {
        public int ID { get; set; }

        public string Text { get; set; }

        /// <summary>The items below this one; null when it has none.</summary>
        public NodeContextMenu SubMenu { get; set; }
    }

    public class PlatformXmlParser
    {
        private readonly Dictionary<string, NodeContextMenu> menus = new Dictionary<string, NodeContextMenu>();

        /// <summary>Adds the node types and their menus of a menu XML; a type given again replaces the earlier one.</summary>
        public void AddNodeProperties(string xml)
        {
            foreach (XElement node in XDocument.Parse(xml).Root.Elements("Node"))
            {
                menus[(string)node.Attribute("Type")] = ReadMenu(node);
            }
        }

        /// <summary>The context menu of a node type; false when the type has none.</summary>
        public bool GetContextMenu(string nodeType, out NodeContextMenu menu)
        {
            return menus.TryGetValue(nodeType, out menu);
        }

        private static NodeContextMenu ReadMenu(XElement parent)
        {
            NodeContextMenu menu = new NodeContextMenu();
            menu.Items.AddRange(parent.Elements("MenuItem").Select(item => new NodeContextMenuItem
            {
                ID = (int)item.Attribute("ID"),
                Text = (string)item.Attribute("Text"),
                SubMenu = item.Elements("MenuItem").Any() ? ReadMenu(item) : null
            }));
            return menu;
        }
    }
}
