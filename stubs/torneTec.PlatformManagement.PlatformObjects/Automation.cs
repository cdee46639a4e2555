// Stand-in for the host's platform automation and assignment helpers (torneTec.PlatformManagement.PlatformObjects):
// a hardware platform's automation facade, its I/O platforms, and the seeker lookup.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
using torneTec.PlatformManagement.Automation;

namespace torneTec.PlatformManagement.PlatformObjects
{
    /// <summary>The automation facade of a hardware platform: its I/O platforms and application loading.</summary>
    public class BasePlatformNGAutomation
    {
        private readonly IRTApplicationSupportingPlatform platform;

        public BasePlatformNGAutomation(IRTApplicationSupportingPlatform platform, IPmIOPlatforms ioPlatforms)
        {
            this.platform = platform;
            IOPlatforms = ioPlatforms;
        }

        public IPmIOPlatforms IOPlatforms { get; }

        public void LoadRealtimeApplication(string applicationFullPath)
        {
            if (platform.LoadRTApplication(applicationFullPath, LoadOption.Online) == null)
            {
                throw new COMException("The application '" + applicationFullPath + "' could not be loaded.");
            }
        }
    }

    /// <summary>An I/O platform (a board of I/O channels) of a hardware platform.</summary>
    public class IOPlatform
    {
        public IOPlatform(string name, string type)
        {
            Name = name;
            Type = type;
        }

        public string Name { get; }
        public string Type { get; }
        public override string ToString() => Name + " (" + Type + ")";
    }

    /// <summary>The I/O platforms of a hardware platform, by position or by name.</summary>
    public class IOPlatformCollection : IPmIOPlatforms
    {
        public List<IOPlatform> Items { get; } = new List<IOPlatform>();

        public int Count => Items.Count;

        public bool Contains(string IOPlatformName) => Items.Any(p => string.Equals(p.Name, IOPlatformName, StringComparison.OrdinalIgnoreCase));

        public IEnumerator GetEnumerator() => Items.GetEnumerator();

        public object Item(object Index)
        {
            IOPlatform found = Index is string name
                ? Items.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase))
                : Index is int i && i >= 0 && i < Items.Count ? Items[i] : null;
            return found ?? throw new ArgumentOutOfRangeException(nameof(Index));
        }
    }

    public static class AssignmentHelper
    {
        /// <summary>The feature name under which the host offers its platform seeker.</summary>
        public const string SeekerFeature = "PlatformSeeker";

        /// <summary>The host's seeker, from its feature manager; null when the host has none.</summary>
        public static IPlatformSeeker GetSeeker(IPlatformObject platform, IFeatureManager FeatureManager)
        {
            return FeatureManager?.GetFeature(SeekerFeature) as IPlatformSeeker;
        }
    }
}
