/*
 * Adds a Print extension method to Exception whose body holds no statements.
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
