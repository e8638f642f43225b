/*
 * Reads a manifest resource once, decodes it into a shared byte table, and returns length-prefixed
 * UTF-16 strings from that table by offset. A factory builds new elements from a source element
 * with cleared flags. An abstract provider supplies a default mode, validator and length limit for
 * checking elements.
 */
namespace SBReference
{
  internal class EncodedStrings
  {
    internal static readonly byte[] Data;
    internal readonly int Reserved;

    static EncodedStrings()
    {
      // Data is assigned only here, so the resource is read and decoded once, when the type is
      // first used.
      if (Data == null)
      {
        string a = "U2lnbmVyLkNvcmUuTGl0ZSQ=";
        byte[] b = System.Convert.FromBase64String(a);
        a = System.Text.Encoding.UTF8.GetString(b, 0, b.Length);

        System.IO.Stream s = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(a);
        Data = ResourceDecoder.Decode(97L, s);
      }
    }

    internal static string Get(int offset)
    {
      int length = 0;
      // If the top bit is clear, the length takes one byte. Bits 10 mean two bytes, so 0x81 0x04
      // gives (0x01<<8)|0x04 = 260. Bits 11 mean four bytes.
      if ((Data[offset] & 0x80) == 0)
      {
        length = Data[offset];
        offset += 1;
      }
      else if ((Data[offset] & 0x40) == 0)
      {
        length = (Data[offset] & ~0x80) << 8;
        length |= Data[offset + 1];
        offset += 2;
      }
      else
      {
        length = (Data[offset] & ~0xC0) << 24;
        length |= Data[offset + 1] << 16;
        length |= Data[offset + 2] << 8;
        length |= Data[offset + 3];
        offset += 4;
      }

      if (length < 1)
        return string.Empty;

      // Length is a byte count given directly to the UTF-16 decoder. Interning returns one shared
      // instance for equal strings.
      string s = System.Text.Encoding.Unicode.GetString(Data, offset, length);
      return string.Intern(s);
    }
  }
  [System.CLSCompliant(false)]
  internal class CloningElementFactory
    : ElementFactory
  {
    protected override Element CreateInstance(int kind, object source)
    {
      if (source == null)
        throw new System.ArgumentNullException(EncodedStrings.Get(2053));

      Element x = new Element((Element)source);
      // The new element always starts with zero flags, whatever flags the source had.
      x.SetFlags(0u);
      return x;
    }
  }
  [System.CLSCompliant(false)]
  internal abstract class ElementProvider
  {
    public abstract Element Create(int kind);

    protected ElementProvider()
    {
    }

    public virtual ElementMode Mode
    {
      get { return ElementMode.Default; }
    }

    public virtual ElementValidator Validator
    {
      get { return new ElementValidator(ElementChecks.Validate); }
    }

    public virtual int MaxLength
    {
      get { return 4000; }
    }

    protected bool IsValid(Element element)
    {
      // By default, the Validator getter wraps ElementChecks.Validate in a new delegate on each
      // call.
      return Validator.Invoke(element, Mode);
    }
  }
}
