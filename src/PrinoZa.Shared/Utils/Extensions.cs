using System.ComponentModel;
using System.Reflection;

namespace PrinoZa.Shared.Utils
{
    /// <summary>
    /// Yes/No text columns as booleans; blank or anything but "Yes" is false.
    /// </summary>
    public static class YesNoConverter
    {
        public static bool ToBool(string value) => string.Equals(value?.Trim(), "Yes", StringComparison.OrdinalIgnoreCase);

        public static string ToString(bool value) => value ? "Yes" : "No";
    }

    public static class EnumExtensions
    {
        /// <summary>
        /// The member's [Description] text, else its name.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            var name = value.ToString();
            return value.GetType().GetField(name)?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? name;
        }
    }

    public static class StringExtensions
    {
        public static string JoinNonEmpty(this string separator, params string[] parts)
            => string.Join(separator, parts.Where(p => !string.IsNullOrWhiteSpace(p)));
    }
}
