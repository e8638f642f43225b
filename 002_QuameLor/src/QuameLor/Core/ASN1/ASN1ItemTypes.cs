namespace QuameLor.Core.ASN1
{
    /// <summary>
    /// Tags of the ASN.1 items that ASN1StreamParser hands to its callback, by name.
    /// </summary>
    public static class ASN1ItemTypes
    {
        public const int OctetString = ASN1Tag.OBJ_OCTETSTRING;
        public const int Oid = ASN1Tag.OBJ_IDENTIFIER;
    }
}
