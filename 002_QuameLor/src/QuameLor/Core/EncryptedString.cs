using QuameLor.Core;
using QuameLor.Core.Logging;
using System;
using System.Linq;
using System.Text;

namespace QuameLor.Core
{
    /* The basic idea behind this class is to hide a string in the memory during lifetime of the process
       This is achieved by incorporating a version を of an encrypted string and a key version for the decryption எ in an instance of the EncryptedString instance.
       The encrypted version を of the passed string cleartxt is used as follows: を = AES256(cleartxt, எ) where AES256(a,b) is a simple AES256 encryption.
       The decryption of the string cleartxt = AES256(を, எ), where எ distinguishes from different keys using the QuameLor.Core.Util.GetKeyForVersion(int kv) method, where the kv corresponds to the key version.
    */

    public class EncryptedString
    {
        public EncryptedString(string str)
        {
            Set(str);
        }

        ~EncryptedString()
        {
            _keyversion = 0;
            _value = String.Empty;
        }

        //picks a random key version from the interval [2,30), i.e. we have 28 possibilities.
        public void Set(string str)
        {
            // Null input gets key version 0 and a null inner value, so ToString returns null
            // again.
            _keyversion = (str != null ? (new Random()).Next(2, 30) : 0);
            _setInnerString(str);
        }

        private void _setInnerString(string str)
        {
            if(str == null)
            {
                _value = null;
                return;
            }
                RetCodes retVal;
            string encryptedStr = Util.EncryptAESToCompoundString(str, Util.GetKeyForVersion(_keyversion), false, true, out retVal);
            // The compound string is stored as z-base-32 of its UTF-8 bytes. _decrypt reverses
            // both steps with the same key version, so _keyversion and _value must always be set
            // together.
            _value = (encryptedStr != null ? new ZBase32Encoder().Encode(UTF8Encoding.UTF8.GetBytes(encryptedStr)) : null);
        }

        private string _decrypt()
        {
            if (_value == null)
                return null;
            byte[] data = new ZBase32Encoder().Decode(_value);
            RetCodes retVal;
            return Util.DecryptAESToString(UTF8Encoding.UTF8.GetString(data), Util.GetKeyForVersion(_keyversion), true, out retVal);
        }

        public override string ToString()
        {
            try
            {
                return _decrypt();
            } catch (Exception e) {
                Logger.Log("Error: " + e, Logger.Verbosity.DEFAULT);
                return null;
            }
        }
        private int _keyversion;
        private string _value;
    }
}
