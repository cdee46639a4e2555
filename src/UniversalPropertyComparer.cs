using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace torneTec.PlatformAdapterObjects
{
    /// <summary>
    /// Universal Property comparer for any two object types derived or not from PlatformObject
    /// </summary>
    /// <typeparam name="T">PlatformObject type</typeparam>
    public sealed class UniversalPropertyComparer<T> : IEqualityComparer<T>
    {
        // The pairs of objects under comparison on this thread, from the outermost call inward.
        [ThreadStatic]
        private static List<Tuple<object, object>> pairsInComparison;

        /// <summary>
        /// Compares all properties attributes of two objects of type T
        /// </summary>
        public bool Equals(T x, T y)
        {

            // Two nulls also compare unequal, so Equals(null, null) is false.
            if (x == null || y == null)
                return false;

            // The string forms must match first; a type whose ToString returns only the type name
            // passes this check for any two instances.
            if (!x.ToString().Equals(y.ToString()))
                return false;

            // A pair already under comparison further up counts as equal here, so objects that
            // refer back to each other end the recursion instead of overflowing the stack.
            if (pairsInComparison == null)
                pairsInComparison = new List<Tuple<object, object>>();
            if (pairsInComparison.Exists(pair => ReferenceEquals(pair.Item1, x) && ReferenceEquals(pair.Item2, y)))
                return true;
            pairsInComparison.Add(Tuple.Create<object, object>(x, y));
            try
            {
                // Only public properties declared on T or its bases are read, not those of the runtime
                // type.
                foreach (PropertyInfo property in typeof(T).GetProperties())
                {
                    // Indexers are skipped, since they cannot be read without arguments.
                    if (property.GetIndexParameters().GetLength(0) == 0)
                    {
                        // A property that is null on both sides counts as equal.
                        if ((property.GetValue(x, null) != null) || (property.GetValue(y, null) != null))
                        {
                            if (property.GetValue(x, null) != null)
                            {
                                // Generic and array property types are compared as sequences; other
                                // non-generic collections fall through to the class branch.
                                if (property.PropertyType.IsGenericType || property.PropertyType.IsArray)
                                {
                                    if (property.GetValue(x, null) is IEnumerable)
                                    {
                                        IEnumerable valueEnumerable1 = property.GetValue(x, null) as IEnumerable;
                                        IEnumerable valueEnumerable2 = property.GetValue(y, null) as IEnumerable;
                                        // A sequence on x with null on y is a mismatch.
                                        if (valueEnumerable2 == null) { return false; }
                                        IEnumerator enumerator2 = valueEnumerable2.GetEnumerator();
                                        enumerator2.Reset();
                                        foreach (object myProp in valueEnumerable1)
                                        {
                                            // y running out of items before x is a mismatch.
                                            if (enumerator2.MoveNext() == false) { return false; }
                                            // Null items match only null items.
                                            if (myProp == null || enumerator2.Current == null)
                                            {
                                                if (myProp != enumerator2.Current) { return false; }
                                                continue;
                                            }
                                            Type dynamicGenericType = myProp.GetType();
                                            if (!dynamicGenericType.IsInstanceOfType(enumerator2.Current)) { return false; }
                                            // Each element is compared by a comparer built for x's
                                            // element runtime type, so items are matched by position,
                                            // with order mattering.
                                            Type dynamicClass1 = typeof(UniversalPropertyComparer<>).MakeGenericType(dynamicGenericType);
                                            object instance1 = Activator.CreateInstance(dynamicClass1);
                                            MethodInfo toCall1 = dynamicClass1.GetMethod("Equals", new Type[] { dynamicGenericType, dynamicGenericType });
                                            if ((bool)toCall1.Invoke(instance1, new object[] { myProp, enumerator2.Current }) == false)
                                                return false;
                                        }
                                        // y having items left after x ends is also a mismatch.
                                        if (enumerator2.MoveNext())
                                            return false;
                                    }
                                    else if (!property.GetValue(x, null).Equals(property.GetValue(y, null)))
                                        return false;
                                }
                                else
                                {
                                    // Compare IPlatformObject property types
                                    if (property.GetValue(x, null).GetType().IsClass || property.GetValue(x, null).GetType().IsInterface)
                                    {
                                        // Nested objects recurse with a comparer for x's runtime type.
                                        Type dynamicClass1 = typeof(UniversalPropertyComparer<>).MakeGenericType(property.GetValue(x, null).GetType());
                                        object instance1 = Activator.CreateInstance(dynamicClass1);
                                        MethodInfo toCall1 = dynamicClass1.GetMethod("Equals", new Type[] { property.GetValue(x, null).GetType(), property.GetValue(x, null).GetType() });
                                        if ((bool)toCall1.Invoke(instance1, new object[] { property.GetValue(x, null), property.GetValue(y, null) }) == false)
                                            return false;
                                    }
                                    else if ((property.GetValue(x, null).GetType().IsPrimitive || property.GetValue(x, null).GetType().IsEnum || property.GetValue(x, null).GetType().IsValueType) && !property.GetValue(x, null).Equals(property.GetValue(y, null)))
                                    {
                                        // Primitives, enums and other value types such as decimal or
                                        // DateTime compare by value; strings are handled by the class
                                        // branch above.
                                        return false;

                                    }
                                }
                            }
                            else
                                return false;
                        }
                    }
                }
                // Reached only when every readable property matched under the rules above.
                return true;
            }
            finally
            {
                pairsInComparison.RemoveAt(pairsInComparison.Count - 1);
            }
        }

        /// <summary>
        /// Returns the hash code of the object
        /// </summary>
        public int GetHashCode(T obj)
        {
            // The hash comes from the string form, which objects this comparer finds equal
            // always share; a null obj throws.
            return obj.ToString().GetHashCode();
        }
    }
}
