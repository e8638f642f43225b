/*
 * Result error with a fixed-format description and a fatal check on its code.
 */
using QuameLor.Core;

namespace App.Signing
{
    public class CriticalResultError : ResultError
    {
        public CriticalResultError(int code, string message) : base(code, message)
        {

        }

        public override string Description => $"KZ token CODE: {Message} <93><65><65>";

        /// <summary>
        /// For example, code 1 gives false and code 2 gives true.
        /// </summary>
        public bool IsFatal()
        {
            return Code > 1;
        }
    }

}
