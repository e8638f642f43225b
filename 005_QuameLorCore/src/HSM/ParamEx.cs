/*
 * Creates a Param whose Name and Value are set at construction.
 */
using QuameLor.Core.HSMService;
namespace QuameLor.Core.HSM
{
  public class ParamEx : Param
  {
    public ParamEx(string key, string value)
    {
      base.Name = key;
      base.Value = value;
    }
  }
}
