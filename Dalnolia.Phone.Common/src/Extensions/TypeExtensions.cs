/*
 * Gives what default(T) would at runtime, e.g. boxed 0 for int, null for string.
 */
using System;
using System.Reflection;

namespace Dalnolia.Phone.Common.Extensions
{
    public static class TypeExtensions
    {
        public static Object GetDefaultValue(this Type type)
        {
            return type.GetTypeInfo().IsValueType ? Activator.CreateInstance(type) : null;
        }
    }
}
