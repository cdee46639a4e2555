/*
 * Gives derived device types a fixed list of initial data file extensions and a case-insensitive
 * check of whether a file path ends in one of them.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using torneTec.InterfaceDefinitions.CDNGPlatformManagement;

namespace torneTec.PlatformAdapterObjects
{
    public abstract class ExtensionBase : IDeviceCapabilities
    {

        private static readonly string[] supportedExtensions = new string[] { "hex", "s19", "mot", "mmf" };

        protected ExtensionBase() { }

        [Browsable(false)]
        public string[] SupportedInitialDataFileExtensions { get { return supportedExtensions; } }

        [Browsable(false)]
        public bool SupportsInitialDataFileByExtension(string initialDataFile)
        {
            bool isSupported = false;
            FileInfo fileInfo = new System.IO.FileInfo(initialDataFile);
            // Extension keeps its leading dot, so "fw.S19" gives ".S19", trimmed to "S19", which
            // matches "s19" because the compare ignores case; a path without an extension matches
            // nothing.
            string ext = fileInfo.Extension.Trim('.');

            // Check if extension is supported file type
            if (supportedExtensions.Any(x => string.Compare(x, ext, true) == 0))
                isSupported = true;
            return isSupported;
        }
    }

}
