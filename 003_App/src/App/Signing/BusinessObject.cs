/*
 * Builds a user record from an XML data box element and turns its numeric privilege value into a
 * set of bit flags. The constructor reads every value through IsdsClient.GetElementText, each with
 * a pair of StringTable.GetString2 keys, and fills all fields in one pass. UserTypeLabel is a
 * separate static lookup from a UserType to a display string from ErrorMessages.
 */
using QuameLor.ISDS.Model;
using System;
using System.Xml;

namespace App.Signing
{
    public class IsdsUser : IsdsEntity
    {
        private string mISDSID;
        public UserType Type;
        /// <summary>
        /// Raw privilege number read in the constructor; it is only set when the text parses as an
        /// int, and is then passed to UserPrivileges.
        /// </summary>
        private int mLogIn00; 
        public UserPrivileges Rights;
        private string mCaStreet;
        public string City;
        public string PostCode;
        /// <summary>
        /// The constructor never sets this, so each instance keeps DateTime.MaxValue unless a
        /// caller assigns it.
        /// </summary>
        public DateTime ValidUntil = DateTime.MaxValue;

        public IsdsUser(XmlElement UserDataBox) : base(UserDataBox)
        {
            // With a null element the base constructor still runs, then every field keeps its
            // default: the strings and Rights stay null and Type is the zero value of UserType.
            if (UserDataBox == null)
                return;
          
            this.mISDSID = IsdsClient.GetElementText(UserDataBox, StringTable.GetString2(355922), StringTable.GetString2(313522));

            // If the text is missing or is not a UserType name, TryParse leaves Type at
            // default(UserType) and no error is raised.
            Enum.TryParse<UserType>(IsdsClient.GetElementText(UserDataBox, StringTable.GetString2(351168), StringTable.GetString2(313522)), out this.Type);

            // Rights stays null when the text does not parse as an integer, so callers must check
            // it before reading any flag.
            if (int.TryParse(IsdsClient.GetElementText(UserDataBox, StringTable.GetString2(355935), StringTable.GetString2(313522)), out this.mLogIn00))
            {
                Rights = new UserPrivileges(mLogIn00);
            }

            this.CaStreet = IsdsClient.GetElementText(UserDataBox, StringTable.GetString2(355958), StringTable.GetString2(313522));
            this.City = IsdsClient.GetElementText(UserDataBox, StringTable.GetString2(355975), StringTable.GetString2(313522));
            this.PostCode = IsdsClient.GetElementText(UserDataBox, StringTable.GetString2(355988), StringTable.GetString2(313522));

        }

        public string IsdsID
        {
            get
            {
                return this.mISDSID;
            }
            private set
            {
                this.mISDSID = value;
            }
        }

        public string CaStreet
        {
            get
            {
                return this.mCaStreet;
            }
            private set
            {
                this.mCaStreet = value;
            }
        }

        /// <summary>
        /// Maps a user type to its localized label. shortType only changes the GUARDIAN and
        /// LIQUIDATOR labels, and any value not listed falls through to null.
        /// </summary>
        public static string UserTypeLabel(UserType type, bool shortType = false)
        {            
            switch (type)
            {
                case UserType.ADMINISTRATOR:
                    return ErrorMessages.UserType_Administrator;
                case UserType.ENTRUSTED_USER:
                    return ErrorMessages.UserType_Entrusted;
                case UserType.GUARDIAN:
                    return shortType ? ErrorMessages.UserType_Guardian_Short : ErrorMessages.UserType_Guardian;
                case UserType.LIQUIDATOR:
                    return shortType ? ErrorMessages.UserType_Liquidator_Short : ErrorMessages.UserType_Liquidator;
                case UserType.PRIMARY_USER:
                    return ErrorMessages.UserType_Primary;
                case UserType.RECEIVER:
                    return ErrorMessages.UserType_Receiver;
                case UserType.VIRTUAL:
                    return ErrorMessages.UserType_Virtual;
                case UserType.OFFICIAL:
                    return ErrorMessages.UserType_Official; 
            }
            return null;
        }
    }

    /// <summary>
    /// Splits the privilege integer into one boolean per tested bit. For example, 37 (32 + 4 + 1)
    /// sets HasBitOne, HasBitFour and HasBitThirtyTwo. Bit 64 has no flag, so a value of 64 leaves
    /// all seven false.
    /// </summary>
    public class UserPrivileges
    {
        public const int BitOne = 1;
        public const int BitTwo = 2;
        public const int BitFour = 4;
        public const int BitEight = 8;
        public const int BitSixteen = 16;
        public const int BitThirtyTwo = 32;
        public const int BitOneTwentyEight = 128;

        public UserPrivileges(int logIn00)
        {
            this.HasBitOne = (logIn00 & BitOne) != 0;
            this.HasBitTwo = (logIn00 & BitTwo) != 0;
            this.HasBitFour = (logIn00 & BitFour) != 0;
            this.HasBitEight = (logIn00 & BitEight) != 0;
            this.HasBitSixteen = (logIn00 & BitSixteen) != 0;
            this.HasBitThirtyTwo = (logIn00 & BitThirtyTwo) != 0;
            this.HasBitOneTwentyEight = (logIn00 & BitOneTwentyEight) != 0;
        }
        public bool HasBitOne;
        public bool HasBitTwo;
        public bool HasBitFour;
        public bool HasBitEight;
        public bool HasBitSixteen;
        public bool HasBitThirtyTwo;
        public bool HasBitOneTwentyEight;
    }
}
