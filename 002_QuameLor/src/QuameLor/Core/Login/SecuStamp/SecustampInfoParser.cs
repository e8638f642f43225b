/*
 * Abstract base for the details a login parse yields: subclasses fill the protected fields, and
 * callers read them through read-only properties, with a companion exception that carries a
 * message.
 */
using System;

namespace QuameLor.Core.Login.SecuStamp
{
    public abstract class SecustampInfoParser : LoginInfoParser
    {
        /// <summary>
        /// Unlike the other values, this is a public field that any caller can also write.
        /// </summary>
        public DateTime SignerLicenseValidUntil;
    
        /// <summary>
        /// Counts and IDs start at -1, so -1 means no subclass has set them.
        /// </summary>
        protected int mTSCount = -1;
        protected int mSTCount = -1;
    
        protected bool mIsMaster;
        protected int mMasterUserID = -1;
        protected long mIDUser = -1;
    
        protected string mFirstName;
        protected string mLastName;
        protected string mAddress;
        protected string mLogin;
        protected string mEmail;
    
        protected SecustampInfoParser()
        {
        }
    
        public int TSCount => mTSCount;
        public int STCount => mSTCount;
        public bool IsMaster => mIsMaster;
        public int MasterUserID => mMasterUserID;
        public long IDUser => mIDUser;
        public string FirstName => mFirstName;
        public string LastName => mLastName;
        public string Address => mAddress;
        public string Login => mLogin;
        public string Email => mEmail;
    }
    
    public class SecustampParserException : Exception
    {
        public SecustampParserException(string msg) : base(msg) { }
    }
}
