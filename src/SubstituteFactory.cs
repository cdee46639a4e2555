/*
 * Builds a platform substitute for an extension. The object is created by reflection from the
 * given type, named and registered with the platform name server, then tied to the extension's COM
 * device, properties and events. Naming takes one of three paths: without an id the server
 * generates a hidden name and a new id; an id with addNameToServer is registered or reactivated on
 * the server; an id without it is applied as given. Without an extension nothing is created and
 * null is returned.
 */
namespace torneTec.PlatformAdapterObjects
{
    using System;
    using System.Reflection;
    using System.Linq;
    using torneTec.InterfaceDefinitions.PlatformManagement;
    using torneTec.InterfaceDefinitions.PlatformManagement.Internal;


    internal class SubstituteFactory
    {
        public static PlatformBaseSubstitute CreatePlatformSubstitute(Type type, ExtensionNGBase extension, string id, string displayName, bool addNameToServer)
        {
            PlatformBaseSubstitute platformBase = null;
            string platformId;
            string platformName;
            var assembly = Assembly.GetAssembly(type);
            // The type's full name is looked up in its own assembly, which creates the instance
            // through its public parameterless constructor.
            var instance = assembly.CreateInstance(type.ToString());
            if (extension != null)
            {
                // Without the "AddPlatform" feature the naming block is skipped, and the instance
                // keeps whatever names its constructor gave it.
                var service = ((PlatformManagement.PlatformObjects.BasePlatform)extension).FeatureManager.GetFeature("AddPlatform") as IAddPlatformProviderInternal;

                if (service != null)
                {
                    var nameServer = (IPlatformIdServer)service.PlatformNameServer;
                    if (string.IsNullOrEmpty(id))
                    {
                        var expPlatformAccess = (IExperimentPlatformAccess)service;
                        string hiddenFlag = "hidden";
                        // Generated names start from "Platform" and carry the hidden flag; the
                        // display name and experiment name are set from the server's results.
                        platformName = nameServer.CreatePlatformName("Platform", hiddenFlag, true);
                        platformId = nameServer.CreatePlatformId();
                        if (instance != null)
                        {
                            (instance as IPlatformObject).PoExperimentName = platformId;
                            (instance as IPlatformObject).PoDisplayName = platformName;
                        }
                    }
                    else
                    {
                        if (addNameToServer)
                        {
                            // An id not yet among the server's used names is registered fresh; if
                            // the server rejects either the display name or the id, an
                            // InvalidOperationException is thrown.
                            if (string.IsNullOrEmpty(nameServer.UsedPlatformNames.FirstOrDefault(x => x.Equals(id))))
                            {
                                if (nameServer.AddPlatformName(displayName, "hidden,experiment"))
                                {
                                    (instance as IPlatformObject).PoDisplayName = displayName;
                                }
                                else
                                {
                                    throw new InvalidOperationException();
                                }
                                if (nameServer.AddPlatformId(id))
                                {
                                    (instance as IPlatformObject).PoExperimentName = id;
                                }
                                else
                                {
                                    throw new InvalidOperationException();
                                }
                            }
                            else
                            {
                                var nameInfo = nameServer.GetPlatformNameInfo(id) as string;
                                // An id already in use is reused only when its name info marks it
                                // inactive, and it is then switched back to hidden, experiment.
                                // Missing info or an entry that is not inactive throws.
                                if(!string.IsNullOrEmpty(nameInfo) && (nameInfo.Contains("inactive")))
                                {

                                    nameServer.SetPlatformNameInfo(id, "hidden,experiment");
                                    (instance as IPlatformObject).PoExperimentName = id;
                                    (instance as IPlatformObject).PoDisplayName = displayName;
                                }
                                else
                                {
                                    throw new InvalidOperationException();
                                }
                            }

                        }
                        else
                        {
                            (instance as IPlatformObject).PoExperimentName = id;
                            (instance as IPlatformObject).PoDisplayName = displayName;
                        }
                    }
                }
                // Wiring order: the feature manager is set first, then the COM device is created
                // before the connection point is advised, the parent is set, extension properties
                // are written to the device, and events are registered with the extension.
                platformBase = (instance as PlatformBaseSubstitute);
                platformBase.FeatureManager = extension.FeatureManager;
                platformBase.CreateComDevice();
                platformBase.AdviseToConnectionPoint();
                platformBase.Parent = extension;
                extension.WritePropertiesToCOMDevice(platformBase);
                platformBase.RegisterEvents(extension);
            }
            return platformBase;
        }
    }
}
