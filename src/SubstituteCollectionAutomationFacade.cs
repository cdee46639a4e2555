using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using torneTec.Common.Automation;
using torneTec.InterfaceDefinitions.CDNGPlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.Foundation;
using torneTec.PlatformManagement.Foundation.Utils;

namespace torneTec.PlatformAdapterObjects
{
    /// <summary>
    /// This class provides a facade for any collection of platforms of CDActionPlatforms type.
    /// </summary>
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IPmPlatforms))]
    public class SubstituteCollectionAutomationFacade : IPmPlatforms
    {
        private readonly object syncRoot = new object();

        #region members
        // Get data structures without lock
        private SubstituteCollection Collection { get; set; }

        #endregion

        #region Constructor
        /// <summary>
        /// Constructs the SubstituteCollectionAutomationFacade Object
        /// </summary>
        /// <param name="collection"></param>
        /// <param name="featureManager"></param>
        public SubstituteCollectionAutomationFacade(SubstituteCollection collection, IFeatureManager featureManager)
        {
            Collection = collection;
            FeatureManager = featureManager;
        }
        #endregion

        #region IPmPlatforms Implementation
        /// <inheritdoc/>
        int IPmPlatforms.Count
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // When called off the main thread, the call is marshalled onto it and
                    // re-enters this same getter there, where InvokeRequired is false and the
                    // local path runs.
                    return m_STAInvoker.Call<int>(new STAInvoker.STACallWrapper<int>(() => ((IPmPlatforms)this).Count));
                }
                // The automation flag is held only for the duration of the call, so the inner code
                // can tell it was reached through automation.
                using (new AutomationFlag(true))
                {
                    return Count;
                }
            }
        }

        /// <inheritdoc/>
        object IPmPlatforms.Add(PlatformType PlatformType)
        {
            if (m_STAInvoker.InvokeRequired)
            {
                return m_STAInvoker.Call<object, PlatformType>(new STAInvoker.STACallWrapper<object, PlatformType>(((IPmPlatforms)this).Add), PlatformType);
            }
            using (new AutomationFlag(true))
            {
                // The lock check runs before the call, so a locked configuration surfaces the
                // stored message instead of the NotImplementedException thrown below.
                CheckConfigurationAllowed();
                return Add(PlatformType);
            }
        }

        /// <inheritdoc/>
        bool IPmPlatforms.AddExistingPlatform(object Index)
        {
            if (m_STAInvoker.InvokeRequired)
            {
                return m_STAInvoker.Call<bool, object>(new STAInvoker.STACallWrapper<bool, object>(((IPmPlatforms)this).AddExistingPlatform), Index);
            }
            using (new AutomationFlag(true))
            {
                CheckConfigurationAllowed();
                return AddExistingPlatform(Index);
            }
        }

        /// <inheritdoc/>
        bool IPmPlatforms.AddExistingWithCustomName(object Index, string PlatformName)
        {
            if (m_STAInvoker.InvokeRequired)
            {
                return m_STAInvoker.Call<bool, object, string>(new STAInvoker.STACallWrapper<bool, object, string>(((IPmPlatforms)this).AddExistingWithCustomName), Index, PlatformName);
            }
            using (new AutomationFlag(true))
            {
                CheckConfigurationAllowed();
                return AddExistingWithCustomName(Index, PlatformName);
            }
        }

        /// <inheritdoc/>
        bool IPmPlatforms.AddProjectPlatform(object Index)
        {
            if (m_STAInvoker.InvokeRequired)
            {
                return m_STAInvoker.Call<bool, object>(new STAInvoker.STACallWrapper<bool, object>(((IPmPlatforms)this).AddProjectPlatform), Index);
            }
            using (new AutomationFlag(true))
            {
                CheckConfigurationAllowed();
                return AddProjectPlatform(Index);
            }
        }

        /// <inheritdoc/>
        object IPmPlatforms.AddWithCustomName(PlatformType PlatformType, string PlatformName)
        {
            if (m_STAInvoker.InvokeRequired)
            {
                return m_STAInvoker.Call<object, PlatformType, string>(new STAInvoker.STACallWrapper<object, PlatformType, string>(((IPmPlatforms)this).AddWithCustomName), PlatformType, PlatformName);
            }
            using (new AutomationFlag(true))
            {
                CheckConfigurationAllowed();
                return AddWithCustomName(PlatformType, PlatformName);
            }
        }

        /// <inheritdoc/>
        bool IPmPlatforms.Contains(object Index)
        {
            if (m_STAInvoker.InvokeRequired)
            {
                return m_STAInvoker.Call<bool, object>(new STAInvoker.STACallWrapper<bool, object>(((IPmPlatforms)this).Contains), Index);
            }
            using (new AutomationFlag(true))
            {
                return Contains(Index);
            }
        }

        /// <inheritdoc/>
        IEnumerator IPmPlatforms.GetEnumerator()
        {
            if (m_STAInvoker.InvokeRequired)
            {
                return m_STAInvoker.Call<IEnumerator>(new STAInvoker.STACallWrapper<IEnumerator>(((IPmPlatforms)this).GetEnumerator));
            }
            using (new AutomationFlag(true))
            {
                return GetEnumerator();
            }
        }

        /// <inheritdoc/>
        object IPmPlatforms.Item(object Index)
        {
            if (m_STAInvoker.InvokeRequired)
            {
                return m_STAInvoker.Call<object, object>(new STAInvoker.STACallWrapper<object, object>(((IPmPlatforms)this).Item), Index);
            }
            using (new AutomationFlag(true))
            {
                return Item(Index);
            }
        }

        /// <inheritdoc/>
        void IPmPlatforms.Remove(object Index)
        {
            if (m_STAInvoker.InvokeRequired)
            {
                // The void wrapper still goes through Call, so the caller blocks until Remove has
                // finished on the main thread and any exception reaches it.
                m_STAInvoker.Call<object>(new STAInvoker.STACallWrapperVoid<object>(((IPmPlatforms)this).Remove), Index);
                return;
            }
            using (new AutomationFlag(true))
            {
                CheckConfigurationAllowed();
                Remove(Index);
            }
        }

        /// <inheritdoc/>
        bool IPmPlatforms.RemoveAll()
        {
            if (m_STAInvoker.InvokeRequired)
            {
                return m_STAInvoker.Call<bool>(new STAInvoker.STACallWrapper<bool>(((IPmPlatforms)this).RemoveAll));
            }
            using (new AutomationFlag(true))
            {
                CheckConfigurationAllowed();
                return RemoveAll();
            }
        }

        /// <inheritdoc/>
        void IPmPlatforms.Rename(object Index, string NewPlatformName)
        {
            if (m_STAInvoker.InvokeRequired)
            {
                m_STAInvoker.Call<object, string>(new STAInvoker.STACallWrapperVoid<object, string>(((IPmPlatforms)this).Rename), Index, NewPlatformName);
                return;
            }
            using (new AutomationFlag(true))
            {
                CheckConfigurationAllowed();
                Rename(Index, NewPlatformName);
            }
        }

        /// <summary>
        /// Throws if the application has marked configuration changes as not allowed.
        /// </summary>
        private static void CheckConfigurationAllowed()
        {
            // The application publishes the lock state as a two-element array in the AppDomain: a
            // bool that is false when changes are refused, and a message string.
            object[] configurationAllowed = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
            // A missing entry, a wrong length or a true flag all count as allowed.
            if (configurationAllowed != null && configurationAllowed.Length == 2 && configurationAllowed[0] is bool allowed && !allowed)
            {
                // A refused state without a string message still throws, with the default
                // message.
                if (configurationAllowed[1] is string message)
                {
                    throw new InvalidOperationException(message);
                }
                throw new InvalidOperationException();
            }
        }
        #endregion

        #region IPmCollection Implementation
        /// <summary>
        /// Each facade owns its own invoker, so the thread check is made per instance.
        /// </summary>
        private STAInvoker m_STAInvoker = new();
        /// <summary>
        /// COM API for adding platform, currently not possible. exception will be thrown.
        /// </summary>
        /// <param name="platformType"></param>
        /// <returns></returns>
        /// <exception cref="NotImplementedException"></exception>
        public object Add(PlatformType platformType)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// COM API for adding existing platform, currently not possible. exception will be thrown.
        /// </summary>
        /// <param name="index">The platform specifier (name) used to determine the index of the platform which should be added</param>
        /// <returns></returns>
        /// <exception cref="NotImplementedException"></exception>
        public bool AddExistingPlatform(object index)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// COM API for adding existing platform with a custom name, currently not possible. exception will be thrown.
        /// </summary>
        /// <param name="index">The platform index to be added</param>
        /// <param name="platformName">The platform display name to be given to the platform</param>
        /// <returns></returns>
        /// <exception cref="NotImplementedException"></exception>
        public bool AddExistingWithCustomName(object index, string platformName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// COM API for adding project platform, currently not possible. exception will be thrown.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        /// <exception cref="NotImplementedException"></exception>
        public bool AddProjectPlatform(object index)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// COM API for AddWithCustomName, currently not possible. exception will be thrown.
        /// </summary>
        /// <param name="platformType"></param>
        /// <param name="platformName"></param>
        /// <returns></returns>
        /// <exception cref="NotImplementedException"></exception>
        public object AddWithCustomName(PlatformType platformType, string platformName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Queries if the collection contains an item of the specified index
        /// </summary>
        /// <param name="index"> The index of an item to be checked for existence </param>
        /// <returns> true if the index exists in the collection, otherwise false </returns>
        public bool Contains(object index)
        {
            // Item throws a COMException when nothing matches, so this returns false only if the
            // inner collection yields null itself.
            if (Collection.Item(index) != null)
                return true;

            return false;
        }

        /// <summary>
        /// Returns the number of items in the collection
        /// </summary>
        public int Count
        {
            get { return Collection.Count; }
        }

        /// <summary>
        /// Returns a enumerator over all items in the collection
        /// </summary>
        /// <returns> A IEnumerator over the collection items</returns>
        public IEnumerator GetEnumerator()
        {
            IEnumerator result = null;
            // Also marshals when called directly, not through the interface, so the wrapper is
            // always built on the main thread.
            if (m_STAInvoker.InvokeRequired)
            {
                m_STAInvoker.Call(new STAInvoker.STACallWrapperVoid(() => result = GetEnumerator()));
            }
            else
            {
                var genericWrapper = new GenericEnumeratorWrapper(Collection.GetEnumerator());
                // Each element is wrapped lazily as it is read, so a new facade object is created
                // on every access to Current.
                genericWrapper.CurrentObjectGetter = delegate(IEnumerator enumerator)
                {   
                    object current = enumerator.Current;
                    Type automatedType = ((PlatformBaseSubstitute)current).FacadeType;
                    // The facade type must be a SubstituteAutomationFacade with a public
                    // parameterless constructor in its own assembly, or the cast below throws.
                    var result = Assembly.GetAssembly(automatedType).CreateInstance(automatedType.ToString());
                    var substituteFacade = ((SubstituteAutomationFacade)result);
                    substituteFacade.AutomatedObject = (PlatformBaseSubstitute)current;
                    return result;
                };
                result = genericWrapper;
            }
            return result;

        }

        /// <summary>
        /// Retrieves an element from the collection. 
        /// The index can be a string, with the name of the platform 
        /// or an int with the index of the element.
        /// </summary>
        /// <param name="index">The element index or element name.</param>
        /// <returns>An object representing the retrieved element.</returns>
        public object Item(object index)
        {
            // executed in client UI thread

            IPlatformObject platformObject = null;
            // its the platform name
            if (index is string)
            {
                // A name lookup ignores case under the invariant culture, so "Platform1" and
                // "PLATFORM1" find the same entry; the first match wins.
                platformObject = Collection.FirstOrDefault(x => string.Equals(x.PoDisplayName, (string)index, StringComparison.InvariantCultureIgnoreCase));
            }
            else // its an index
            {
                // A value that cannot be converted to an int is swallowed here and ends in the "no
                // platform" COMException below.
                try
                {
                    int numericalIndex = Convert.ToInt32(index);
                    // Positions are zero-based; one past the end gives null instead of throwing,
                    // which also leads to the COMException.
                    platformObject = Collection.ElementAtOrDefault(numericalIndex);
                }
                catch (Exception)
                {

                }
            }

            if (platformObject != null)
            {
                var substitute = (PlatformBaseSubstitute)platformObject;
                Type automatedType = substitute.FacadeType;
                var result = Assembly.GetAssembly(automatedType).CreateInstance(automatedType.ToString());
                var substituteFacade = ((SubstituteAutomationFacade)result);
                substituteFacade.AutomatedObject = substitute;
                return result;
            }
            else
            {
                // This throws NullReferenceException instead when index is null, because ToString
                // is called on it.
                throw new COMException(string.Format(Properties.Resources.IDS_EXCEPTION_MC_NO_PLATFORM_AT_INDEX, index.ToString()));
            }
        }

        /// <summary>
        /// COM API for removing platform, currently not possible.
        /// </summary>
        /// <param name="index"></param>
        /// <exception cref="NotImplementedException"></exception>
        public void Remove(object index)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// COM API for removing all platforms, currently not possible.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="NotImplementedException"></exception>
        public bool RemoveAll()
        {
            throw new NotImplementedException();
        }

        /// <inheritdoc/>
        public void Rename(object index, string newPlatformName)
        {
            // Stays false when no platform matches the name, which turns into
            // ArgumentOutOfRangeException at the end.
            bool result = false;

            // Find platform above
            if (index is string platformName)
            {
                IPlatformObject po = null;

                // Get data structures with lock
                lock (syncRoot)
                {
                    // The collection is walked under the facade's own lock; the rename itself runs
                    // after the lock is released.
                    foreach (IPlatformObject platformObject in Collection)
                    {
                        // compare substitute po with platform name
                        if (platformObject.PoDisplayName.Equals(platformName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            po = platformObject;
                            break;
                        }
                    }
                }

                if (po != null)
                {
                    result = RenamePlatformObject(po, newPlatformName);
                }
            }
            else if (index is System.Int16 || index is int)
            {
                // Only Int16 and Int32 are taken as positions; other numeric types such as long or
                // double fall through to ArgumentException.
                int platformIndex = Convert.ToInt32(index);
                IPlatformObject po = null;

                // Get data structures with lock
                lock (syncRoot)
                {
                    // Indexer behaviour for an out-of-range position depends on the collection;
                    // only a null result is handled here.
                    po = Collection[platformIndex];
                }

                // was index valid?
                if (po != null)
                {
                    result = RenamePlatformObject(po, newPlatformName);
                }
                // else: not valid index

            }
            else
            {
                throw new ArgumentException();
            }

            if (!result)
            {
                throw new ArgumentOutOfRangeException("Index");
            }
        }

        private bool RenamePlatformObject(IPlatformObject po, string newPlatformName)
        {
            if (PlatformNameHelper.IsValidPlatformName(newPlatformName))
            {
                // If the "AddPlatform" feature is missing or of another type, nothing is renamed,
                // yet true is still returned.
                IAddPlatformProviderInternal addPlatformProvider = FeatureManager.GetFeature("AddPlatform") as IAddPlatformProviderInternal;
                if (addPlatformProvider != null)
                {
                    addPlatformProvider.RenamePlatformDisplaynameInternal(po, newPlatformName);
                }
            }
            else
            {
                // The name is checked before the feature lookup, so an invalid name throws even
                // when no provider is present.
                throw new InvalidOperationException("invalid characters in platform name isn't allowed");
            }

            return true;
        }

        public IFeatureManager FeatureManager { get; set; }

        #endregion
    }
}
