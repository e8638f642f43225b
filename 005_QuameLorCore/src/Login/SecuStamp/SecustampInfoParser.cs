/*
 * Abstract base holding identity, license and count values taken from parsed login info:
 * subclasses fill the protected fields and callers read them through getters. Numbers start at -1
 * and strings at null, so those values mean a subclass never set them. A message-only exception
 * type is provided for parse failures.
 */
using System;

namespace QuameLor.Core.Login.SecuStamp
{
	public abstract class SecustampInfoParser : LoginInfoParser
	{
		protected int mTSCount = -1;
		protected int mSTCount = -1;

		protected bool mIsMaster = false;

		protected int mMasterUserID = -1;
		protected long mIDUser = -1;

		protected string mFirstName = null;
		protected string mLastName = null;
		protected string mAddress = null;
		protected string mLogin = null;
		protected string mEmail = null;

		/// <summary>
		/// Unlike the other values, this one is a public writable field with no getter.
		/// </summary>
		public DateTime SignerLicenseValidUntil;

		public int TSCount
		{
			get { return mTSCount; }
		}

		public int STCount
		{
			get { return mSTCount; }
		}

		public bool IsMaster
		{
			get { return mIsMaster; }
		}

		public int MasterUserID
		{
			get { return mMasterUserID; }
		}

		public Int64 IDUser
		{
			get { return mIDUser; }
		}

		public string FirstName
		{
			get { return mFirstName; }
		}

		public string LastName
		{
			get { return mLastName; }
		}

		public string Address
		{
			get { return mAddress; }
		}

		public string Login
		{
			get { return mLogin; }
		}

		public string Email
		{
			get { return mEmail; }
		}
	}

	public class SecustampParserException : Exception
	{
		public SecustampParserException(string msg) : base(msg) { }
	}
}
