/*
 * Holds a literal text token for certificate filters and hands it out with one pair of enclosing
 * double quotes removed.
 */
using QuameLor.Core.PELDERIA.CertificateFilter.Model;
namespace CertificateFilters
{
  internal class StringElement : FilterElement
  {
    private string mData;
    public StringElement(string data)
    {
      this.mData = data;
    }
    public string GetUnquotedText()
    {
      // The length check stops a lone quote character from counting as both opening and closing
      // quote; for example, "abc" in quotes becomes abc.
      if (this.mData != null && this.mData.Length >= 2 && this.mData.StartsWith("\"") && this.mData.EndsWith("\""))
      {
        this.mData = this.mData.Substring(1);
        this.mData = this.mData.Substring(0, this.mData.Length - 1);
      }
      return this.mData;
    }
    /// <summary>
    /// The element's text, without one pair of surrounding double quotes.
    /// </summary>
    public string GetValue()
    {
      return this.GetUnquotedText();
    }
    public override string ToString()
    {
      return this.GetUnquotedText();
    }
    /// <summary>
    /// Only adjusts indentation and writes no text for this element.
    /// </summary>
    public override void Print()
    {
      FilterElement.Indent();
      FilterElement.Unindent();
    }
  }
}
