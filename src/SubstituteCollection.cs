/*
 * A COM-visible list of platform objects that adds platform-collection lookups and raises events
 * when substitutes are added or the collection is disposed. Lookups accept a position or a name. A
 * name is tried first against the experiment name and then against the display name, ignoring
 * case, and Contains reuses that lookup. Subscribers get PlatformAdded once items are in the list,
 * and PlatformRemoved for each item during Dispose, before that item is torn down.
 */
using System;
using System.Collections.Generic;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces;
using System.Linq;

namespace torneTec.PlatformAdapterObjects
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class SubstituteCollection : List<IPlatformObject>, IObservablePlatformCollection, IDisposable
    {
        public SubstituteCollection()
        {
        }

        System.Collections.IEnumerator IPlatformCollection.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public ICommonPlatform Item(object index)
        {
            object result = null;
            // The type checks are exact: only int and string are accepted, so other numeric types
            // such as long or short reach the throw below.
            if (index.GetType() == typeof(int))
            {
                // An out-of-range position gives null rather than throwing.
                result =  ((IEnumerable<IPlatformObject>) this).ElementAtOrDefault((int)index);
            }
            else if (index.GetType() == typeof(string))
            {
                result =  ((IEnumerable<IPlatformObject>) this).FirstOrDefault(delegate (IPlatformObject x) {
                    // object.Equals compares the strings ordinally and case-sensitively here.
                    // Example: an item with experiment name "P1" and display name "Main" is found
                    // here by "P1", but by "main" only through the fallback below.
                    return object.Equals((object) x.PoExperimentName, index);
                });
            }
            else
            {
                throw new Exception("invalid type exception!");
            }
            if (result == null && index.GetType() == typeof(string))
            {
                result =  ((IEnumerable<IPlatformObject>) this).FirstOrDefault(delegate (IPlatformObject x) {
                    return string.Equals(x.PoDisplayName, (string) index, System.StringComparison.InvariantCultureIgnoreCase);
                });
            }
            return (ICommonPlatform)result;
        }

        public bool Contains(object index)
        {
            // Follows Item's rules, so an index of any type other than int or string throws
            // instead of returning false.
            if (((IPlatformCollection)this).Item(index) == null)
            {
                return false;
            }
            return true;
        }

        int IPlatformCollection.Count
        {
            // Counts by enumerating the list.
            get { return Enumerable.Count<IPlatformObject>(this); }
        }

        /// <summary>
        /// Adds the specified item.
        /// </summary>
        /// <param name="item">Object to put to the collection</param>
        /// <param name="addSubnode">Boolean</param>
        public void Add(PlatformBaseSubstitute item, bool addSubnode)
        {
            Add((IPlatformObject) item);
            // Raised only after the item is in the list, so handlers already see it contained.
            if (PlatformAdded != null)
            {
                PlatformAdded(this, new PlatformCollectionEventArgs(item, addSubnode));
            }
        }

        /// <summary>
        /// Adds the specified items.
        /// </summary>
        /// <param name="items">Objects to put to the collection</param>
        /// <param name="addSubnode">Boolean</param>
        public void Add(IEnumerable<PlatformBaseSubstitute> items, bool addSubnode)
        {
            AddRange(items);
            if (PlatformAdded != null)
            {
                PlatformAdded(this, new PlatformCollectionEventArgs(items, addSubnode));
            }
        }

        /// <summary>
        /// Returns a collection of PlatformBase items that matches the specified predicate.
        /// </summary>
        /// <param name="match">Filter for finding</param>
        /// <returns>IEnumerable object</returns>
        public IEnumerable<IPlatformObjectBase> FindAll(Predicate<IPlatformObjectBase> match)
        {
            // The base FindAll accepts this predicate through delegate contravariance and returns
            // a new list.
            return base.FindAll(match);
        }

        #region CollectionItemAdding and Removing

        public event EventHandler<PlatformCollectionEventArgs> PlatformAdded;

        public event EventHandler<PlatformCollectionEventArgs> PlatformRemoved;

        #endregion

        /// <summary>
        /// Performs necessary dispose operations.
        /// </summary>
        public void Dispose()
        {
            foreach (PlatformBaseSubstitute item in this)
            {
                // Handlers are told of the removal before the item is disposed and its device
                // cleaned up.
                if (PlatformRemoved != null)
                {
                    PlatformRemoved(this, new PlatformCollectionEventArgs(item, false));
                }
                item.Dispose();
                item.CleanUpDevice();
            }
        }
    }
}
