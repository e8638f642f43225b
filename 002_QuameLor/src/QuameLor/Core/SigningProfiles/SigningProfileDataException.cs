/*
 * Plain Exception subclass that carries only a message string, with no extra data.
 */
using System;

namespace QuameLor.Core.SigningProfiles
{
    public class SigningProfileDataException : Exception
    {
        public SigningProfileDataException(string msg) : base(msg)
        {

        }
    }
}
