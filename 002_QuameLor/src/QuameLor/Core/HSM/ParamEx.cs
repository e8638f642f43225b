/*
 * Builds a Param whose name and value come from a key-value pair.
 */
namespace QuameLor.Core.HSM
{
    public class ParamEx : QuameLor.Core.HSMService.Param
    {
        public ParamEx(string key, string value)
        {
            Name = key;
            Value = value;
        }
    }
}
