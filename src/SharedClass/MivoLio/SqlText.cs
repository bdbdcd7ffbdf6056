namespace SharedClass.MivoLio
{
    internal static class SqlText
    {
        /// <summary>
        /// Doubles backslashes, then single quotes, so the value fits inside a single-quoted MySQL
        /// literal. Null stays null.
        /// </summary>
        public static string Escape(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
