namespace App.Signing
{
    /// <summary>
    /// Třída reprezentující vše důležité z metaatributových hodnot datové zprávy, která se zobrazují ve viditelném objektu
    /// </summary>
    public class EnvelopeInfo
    {
        public string Identifier;
        public long Size;
        public string Subject;
        public string Sender;
        public bool IsEnabled;

        /// <summary>
        /// Label comes from the string table and is the same for every instance, whatever the
        /// fields hold.
        /// </summary>
        public string Label
        {
            get
            {
                return StringTable.GetString2(351327);
            }
        }
    }
}
