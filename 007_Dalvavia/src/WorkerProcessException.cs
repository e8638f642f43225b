/*
 * Exception carrying a numeric ErrorCode and, through the three-argument constructor, an
 * InternalErrorCode; otherwise InternalErrorCode stays 0.
 */
using System;

namespace Dalvavia
{
  public class WorkerProcessException : Exception
  {
    public int ErrorCode;
    public int InternalErrorCode;

    public WorkerProcessException(string Message, Int32 ErrorCode) : base(Message)
    {
      this.ErrorCode = ErrorCode;
    }

    public WorkerProcessException(string Message, Int32 ErrorCode, Int32 InternalErrorCode) : base(Message)
    {
      this.ErrorCode = ErrorCode;
      this.InternalErrorCode = InternalErrorCode;
    }
  }
}
