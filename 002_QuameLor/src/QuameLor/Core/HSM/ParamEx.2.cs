/*
 * Adds a constructor to Param that fills Name and Value from a key-value pair.
 */
using QuameLor.Core.HSMService;

namespace QuameLor.Core.HSM
{
    public class ParamEx : Param
    {
        public ParamEx(string key, string value)
        {
            Name = key;
            Value = value;
        }
    }
}
