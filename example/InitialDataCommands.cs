using System;
using torneTec.InterfaceDefinitions.CDNGPlatformManagement;

namespace torneTec.PlatformAdapterExample
{
    /// <summary>The initial data files the platform product's device extension takes.</summary>
    public static partial class Program
    {
        static void AddInitialDataCommands()
        {
            Commands["initialdata"] = InitialData;
        }

        /// <summary>initialdata &lt;file&gt; ...: the host asks the device extension's capabilities which files it takes.</summary>
        private static void InitialData(string[] args)
        {
            IDeviceCapabilities capabilities = new ExampleExtension();
            Console.WriteLine("supported extensions: " + string.Join(", ", capabilities.SupportedInitialDataFileExtensions));
            foreach (string file in args)
            {
                Console.WriteLine("  " + file + ": " + (capabilities.SupportsInitialDataFileByExtension(file) ? "supported" : "not supported"));
            }
        }
    }
}
