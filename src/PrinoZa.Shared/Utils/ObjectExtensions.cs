/*
 * Settable picks the public instance properties that have a getter, a setter and no index. Each
 * helper walks them by the static type T, not by the object's runtime type, so properties declared
 * only on a derived class are skipped.
 */
using System.Reflection;

namespace PrinoZa.Shared.Utils
{
    /// <summary>
    /// Property-wise copy, comparison and clone over the public read/write properties.
    /// </summary>
    public static class ObjectExtensions
    {
        static IEnumerable<PropertyInfo> Settable(Type t) =>
            t.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0);

        public static void CopyPropertiesTo<T>(this T source, T target)
        {
            if (source == null || target == null) return;
            foreach (var p in Settable(typeof(T))) p.SetValue(target, p.GetValue(source));
        }

        /// <summary>
        /// Compares with object.Equals, so list properties match only when they are the same
        /// instance. Both arguments must be non-null, since GetValue on a null instance throws.
        /// </summary>
        public static bool CompareProperties<T>(this T a, T b) =>
            Settable(typeof(T)).All(p => Equals(p.GetValue(a), p.GetValue(b)));

        public static T Clone<T>(this T source) where T : new()
        {
            var copy = new T();
            // The clone is shallow: its reference-type properties point to the same objects as the
            // source's.
            source.CopyPropertiesTo(copy);
            return copy;
        }
    }
}
