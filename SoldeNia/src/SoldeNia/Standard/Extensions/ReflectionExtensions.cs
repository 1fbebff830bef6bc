using System;
using System.Reflection;

namespace SoldeNia.Standard.Extensions
{
    public static class ReflectionExtensions
    {
        /// <summary>
        /// The public instance property of that name, taken from the most derived type that
        /// declares it, so a property hidden with new doesn't make the lookup ambiguous.
        /// </summary>
        public static PropertyInfo GetProperty(this object obj, string name)
        {
            for (var type = obj.GetType(); type != null; type = type.BaseType)
            {
                var property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null)
                {
                    return property;
                }
            }

            return null;
        }

        public static bool ContainsAttribute<T>(this PropertyInfo property) where T : Attribute
            => Attribute.IsDefined(property, typeof(T));
    }
}
