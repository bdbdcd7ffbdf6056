/*
 * Escapes text for single-quoted SQL literals by doubling each backslash and each single quote.
 */
using System;

namespace SharedClass.MivoLio
{
    internal static class SharedSqlText
    {
        public static string Escape(string value)
        {
            // Null and empty input come back unchanged; a null then adds nothing when concatenated
            // into the SQL, giving ''.
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            // For example, O'Neil\x becomes O''Neil\\x.
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
