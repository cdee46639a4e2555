// Stand-in for the host's object change notification (torneTec.Visualization.PropertyGrid).
using System;

namespace torneTec.Visualization.PropertyGrid
{
    public delegate void ObjectChangedEventHandler(object sender, EventArgs e);

    /// <summary>Tells the property grid that an object's properties must be read again.</summary>
    public interface INotifyObjectChanged
    {
        event ObjectChangedEventHandler ObjectChanged;
    }
}
