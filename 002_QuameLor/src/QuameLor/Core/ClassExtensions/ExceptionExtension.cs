/*
 * Declares a Print extension method on Exception with an empty body.
 */
using System;
namespace QuameLor.Core.ClassExtensions
{
    public static class ExceptionExtension
    {
        public static void Print(this Exception ex)
        {
        }
    }
}
