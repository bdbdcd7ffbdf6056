namespace SharedClass.MivoLio
{
    internal static class SqlText
    {
        /// <summary>
        /// Escapes a value for use inside a quoted SQL string literal
        /// Doubles backslashes, then single quotes, so the value fits inside a single-quoted MySQL
        /// literal. Null stays null.
        /// </summary>
        public static string Escape(string value)
        {
            // Backslashes are doubled before quotes are doubled, so a backslash in the input
            // cannot end up escaping the quote that follows it.
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
