/*
 * Pairs enum values with localized text looked up under the key "EnumTypeName_ValueName", either
 * for every member of an enum or for a given array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Dalnolia.Phone.App.Resources;

namespace Dalnolia.Phone.App.Extensions
{
    public static class EnumExtensions
    {
        /// <summary>
        ///     Get an IEnumerable<EnumDescription>
        ///     Description of the enum, and its value
        /// </summary>
        /// <typeparam name="T">Enum type</typeparam>
        /// <returns>IEnumerable of all the T enum values</returns>
        public static IEnumerable<EnumDescription<T>> LocalizeAll<T>()
        {
            Type type = typeof (T);
            if (!type.GetTypeInfo().IsEnum)
            {
                throw new ArgumentException("Type argument must be an enum");
            }

            // Enum members are the literal static fields, so the instance field holding the value
            // is skipped; each name is parsed back into T.
            foreach (var value in type.GetRuntimeFields().Where(f => f.IsLiteral).Select(f => f.Name))
            {
                yield return LocaliseValue((T) Enum.Parse(type, value, false));
            }
        }

        /// <summary>
        /// No enum check here: for a non-enum T, Enum.Parse throws on enumeration; duplicate items
        /// give duplicate results.
        /// </summary>
        public static IEnumerable<EnumDescription<T>> Localize<T>(this T[] items)
        {
            Type type = typeof(T);

            foreach (var value in items.Select(i => i.ToString()))
            {
                yield return LocaliseValue((T)Enum.Parse(type, value, false));
            }
        }

        public static EnumDescription<T> LocaliseValue<T>(T item)
        {
            Type type = typeof(T);
            // For enum Mode and value Fast the key is "Mode_Fast".
            return new EnumDescription<T>(item, AppResources.Get(type.Name + "_" + item.ToString()));
        }
    }
}
