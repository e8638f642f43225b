namespace QuameLor.Core
{
    public class PDFDocEx : pdftron.PDF.PDFDoc
    {
        public PDFDocEx(string a, string b = null, bool c = true) : base(a) { }
        public PDFDocEx(byte[] a, int b, string c = null, bool includeReadSettings = true) : base(a, b) { }
    }
}
