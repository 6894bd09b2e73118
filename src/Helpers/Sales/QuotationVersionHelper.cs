/*
 * Compares two objects property by property through reflection on type T and returns the names of
 * simple-typed properties whose values differ. If either object is null, the result is an empty
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DaltaLio.Helpers.Sales
{
    public static class QuotationVersionHelper
    {
        public static List<string> GetChangedProperties<T>(object A, object B)
        {
            if (A != null && B != null)
            {
                Type type = typeof(T);
                return type.GetProperties()
                    .Where(pi => pi.PropertyType.IsSimpleType())
                    .Select(pi => new { pi, AValue = type.GetProperty(pi.Name).GetValue(A, null) })
                    .Select(a => new { a, BValue = type.GetProperty(a.pi.Name).GetValue(B, null) })
                    .Where(a => a.a.AValue != a.BValue &&
                        (a.a.AValue == null || !a.a.AValue.Equals(a.BValue)))
                    .Select(a => a.a.pi.Name).ToList();
            }

            return new List<string>();
        }

        /// <summary>
        /// A nullable of a simple type also counts as simple. DateTime does not, because it is
        /// neither primitive nor one of the listed types, so its properties are never compared.
        /// </summary>
        public static bool IsSimpleType(this Type type)
        {
            return type.IsPrimitive
              || type.IsEnum
              || type.Equals(typeof(string))
              || type.Equals(typeof(decimal))
              || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>)) && IsSimpleType(type.GetGenericArguments()[0]);
        }
    }
}
