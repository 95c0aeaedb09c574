using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;

namespace CodeBetter.Json.Helpers
{
    /// <summary>
    /// Reflection helpers for building typed lists and arrays while reading JSON.
    /// </summary>
    internal static class ListHelper
    {
        private static readonly Type _ReadOnlyCollectionType = typeof(ReadOnlyCollection<>);

        /// <summary>
        /// Retrieves the list item type of an <see cref="System.Array">array</see> or <see
        /// cref="IList{T}">strong-typed list</see>.
        /// </summary>
        /// <param name="enumerableType">A collection type.</param>
        /// <returns>A <see cref="Type"/> object that represents the type of items that the
        /// collection contained. should be of type <see cref="System.Array"/> or <see
        /// cref="IList{T}"/>; otherwise, <see cref="Object"/> is returned.</returns>
        public static Type GetListItemType(Type enumerableType)
        {
            // Examples: int[] gives int, List<string> gives string, ArrayList gives Object. Any
            // generic type yields its first type argument, so Dictionary<K,V> gives K.
            if (enumerableType.IsArray)
            {
                // enumerableType is an array.
                return enumerableType.GetElementType();
            }
            else if (enumerableType.IsGenericType)
            {
                // enumerableType is a strong-typed IEnumerable.
                return enumerableType.GetGenericArguments()[0];
            }
            else
            {
                // enumerableType is a weak-typed IEnumerable.
                return typeof(Object);
            }
        }

        /// <summary>
        /// Converts a <see cref="List{Object}"/> to a strong-typed array.
        /// </summary>
        /// <param name="container">A <see cref="List{Object}"/> that holds all the elements in the list.</param>
        /// <param name="itemType">A <see cref="Type"/> specifying the item type of the array.</param>
        /// <returns>An array of the specified item type holding the elements of the container.</returns>
        public static Array ToArray(List<Object> container, Type itemType)
        {
            Array arr = Array.CreateInstance(itemType, container.Count);
            // Each element is cast to itemType as it is copied. An element that does not fit
            // throws InvalidCastException.
            Array.Copy(container.ToArray(), 0, arr, 0, container.Count);
            return arr;
        }

        /// <summary>
        /// Creates a container object suitable for representing a collection <see cref="Array">array</see>
        /// or <see cref="IList{T}">strong-typed list</see>.
        /// </summary>
        /// <param name="listType">A collection type of of <see cref="System.Array"/> to create
        /// an instance of or <see cref="IList{T}"/> of to create an instance of. Otherwise, an
        /// instance of <see cref="List{Object}"/> is created.</param>
        /// <param name="listItemType">Specifies the item type provided the container should
        /// be an <see cref="IList{T}"/>. This paramter cannot be null.</param>
        /// <param name="isReadOnly">Indicates whether the container is read-only.</param>
        /// <returns>An instance of the specified collection type.</returns>
        public static IList CreateContainer(Type listType, Type listItemType, out Boolean isReadOnly)
        {
            isReadOnly = false;
            // Arrays cannot grow while items are read, so a List<Object> collects them and ToArray
            // converts the result afterwards.
            if (listType.IsArray)
                return new List<Object>();
            else if (listType.GetConstructor(BindingFlags.Instance | BindingFlags.Public, null,
                  new Type[] { }, null) != null)
                return (IList)Activator.CreateInstance(listType);
            else if (listType.IsGenericType && _ReadOnlyCollectionType.IsAssignableFrom(listType.GetGenericTypeDefinition()))
            {
                // ReadOnlyCollection has no parameterless constructor, so a writable List of the
                // item type is filled instead. isReadOnly tells the caller to wrap the result
                // afterwards.
                isReadOnly = true;
                return (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(new Type[] { listItemType }));
            }
            else
                return new List<Object>();
        }
    }
}
