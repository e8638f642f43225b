namespace QuameLor.Core
{
    /// <summary>
    /// Connection texts that Constants reads once (the default timestamp service and the kind of
    /// the legacy timestamp service). Each text is its own name; the program is pointed at a
    /// real timestamp service by its settings.
    /// </summary>
    public static class Translations
    {
        public static string Connections_TSA_WS_URL => nameof(Connections_TSA_WS_URL);
        public static string Connections_TSA_Kind1 => nameof(Connections_TSA_Kind1);
    }

    /// <summary>
    /// Shared text constants of the semantics identifier parsing.
    /// </summary>
    public static class CoreConstants
    {
        public const string EMPTY_STR = "";

        /// <summary>
        /// Country code that a "non type-specific" natural person identifier carries in place of a
        /// real one (ISO 3166 user-assigned code); it is parsed as no country.
        /// </summary>
        public const string PARSE_SEMANTIC_IDENTIFIER_COUNTRYCODE_EMPTY_STR = "XX";
    }
}
