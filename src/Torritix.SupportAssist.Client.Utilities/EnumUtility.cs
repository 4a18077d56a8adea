using System;

namespace Torritix.SupportAssist.Client.Utilities
{
    /// <summary>
    /// Helper methods for the enum <typeparamref name="T"/>.
    /// </summary>
    /// <typeparam name="T">Enum type.</typeparam>
    public static class EnumUtility<T> where T : struct, Enum
    {
        /// <summary>
        /// Gets the member of <typeparamref name="T"/> named <paramref name="value"/>.
        /// </summary>
        /// <param name="value">Name of the member.</param>
        /// <returns>The enum member.</returns>
        /// <exception cref="ArgumentException">No member has that name.</exception>
        public static T Parse(string value)
        {
            // Matching is case-sensitive. A numeric string such as "7" parses even when no member
            // has that value.
            return Enum.Parse<T>(value);
        }
    }
}
