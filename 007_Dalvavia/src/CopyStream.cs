/*
 * Copies every byte written to a wrapped stream into a dump file as well, so the traffic can be
 * inspected later. Each call opens the dump file in append mode, writes, and closes it before
 * passing the same bytes to the base stream. Errors on the dump file are swallowed, so they never
 * stop the real write. Flush reaches only the base stream.
 */
using System;
using System.IO;
using System.Text;

namespace Dalvavia
{
  partial class CopyStream : Stream
  {
    private Stream _Stream;
    private string _DumpFilePath = "";
    public CopyStream(Stream BaseStream, string DumpFilePath)
    {
      _Stream = BaseStream;
      _DumpFilePath = DumpFilePath;
    }
    public override void Write(byte[] buffer, int offset, int count)
    {
      try
      {
        // FileShare.ReadWrite lets the dump be read, or appended by other writers, while this
        // short-lived handle is open.
        FileStream f = new FileStream(_DumpFilePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
        f.Write(buffer, offset, count);
        f.Close();
      }
      catch { }
      _Stream.Write(buffer, offset, count);
    }
    public void WriteLine(string format, params object[] args)
    {
      byte[] buffer = null;
      try
      {
        FileStream f = new FileStream(_DumpFilePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
        string str = String.Format(format + "\r\n", args);
        buffer = System.Text.Encoding.UTF8.GetBytes(str);
        f.Write(buffer, 0, buffer.Length);
        f.Close();
      }
      catch { }
      // buffer stays null if opening the file or String.Format throws, because the file is opened
      // first; in that case the line is not sent to the base stream either.
      if (buffer != null) _Stream.Write(buffer, 0, buffer.Length);
    }
    public override void Flush()
    {
      if (_Stream != null) _Stream.Flush();
    }
  }
}
