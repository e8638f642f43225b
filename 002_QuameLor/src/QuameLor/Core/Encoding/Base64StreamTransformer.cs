using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;


namespace QuameLor.Core.Encoding {

  /// <summary>
  /// Encodes or decodes from the wrapped input stream into a caller-supplied output stream. Only
  /// Dispose closes the input; EncodeTo and DecodeTo never do.
  /// </summary>
  public class Base64StreamTransformer : IDisposable {
    private readonly Stream inStream;
    private ToBase64Transform toBase64cs;
    private FromBase64Transform fromBase64cs;

    public Base64StreamTransformer(Stream inStream) {
      this.inStream = inStream;
    }

    /// <summary>
    /// Returns the number of Base64 bytes written, padding included. For example, 5 input bytes
    /// give 4 + 4 = 8.
    /// </summary>
    public int EncodeTo(Stream outStream, bool disposeStream) {
      toBase64cs = new ToBase64Transform();//// The base64 transform class

      var buf_2 = new byte[3];// Read 3 bytes at a time, need a buffer
      var buf_4 = new byte[4];// holds 4 bytes written to stream

      int nread = 0;
      int nwrite = 0;
      int final_len = 0;

      do {
        nread = ReadFully(buf_2);
        if (nread == buf_2.Length) {
          // The TransformBlock method transforms 3 input bytes to 4 base64 encoded
          // bytes - we'll write that out to the output stream.
          nwrite = toBase64cs.TransformBlock(buf_2, 0, nread, buf_4, 0);
          outStream.Write(buf_4, 0, nwrite);
          final_len = final_len + nwrite;
        }
        else {
          // The TransformFinalBlock method treats the number of bytes contained inputBuffer
          // as the entire input stream and transforms the resulting partial block independently from other blocks. 
          // TransformFinalBlock supports input byte arrays of arbitrary length. 
          byte[] obuf = toBase64cs.TransformFinalBlock(buf_2, 0, nread);
          // When the input length is a multiple of 3, the last read returns 0 and the final block
          // comes back empty, so nothing is written.
          if (obuf.Length != 0) {
            outStream.Write(obuf, 0, obuf.Length);
            final_len = final_len + obuf.Length;
          }
        }
      } while (nread > 0);

      // Only the output stream is disposed here; the input stays open.
      if (disposeStream) {
        outStream.Dispose();
      }

      return final_len;
    }

    /// <summary>
    /// Returns the number of decoded bytes written. Every 4 input characters yield at most 3 bytes,
    /// so buf_3 is large enough.
    /// </summary>
    public int DecodeTo(Stream outStream, bool disposeStream) {
      fromBase64cs = new FromBase64Transform();

      var buf_4 = new byte[4];// read 4 bytes at a time, need a buffer
      var buf_3 = new byte[3];// every 4 base64 encoded bytes is 3 bytes of data

      int nread = 0;
      int nwrite = 0;
      int final_len = 0;

      do {
        nread = ReadFully(buf_4);
        if (nread == buf_4.Length) {
          // The  TransformBlock method buffers the input bytes until it can retrieve
          // 3 bytes, at which point it then transforms - we'll write that out to the output stream.
          nwrite = fromBase64cs.TransformBlock(buf_4, 0, nread, buf_3, 0);
          outStream.Write(buf_3, 0, nwrite);
          final_len = final_len + nwrite;
        }
        else {
          // The TransformFinalBlock method treats the number of bytes contained inputBuffer
          // as the entire input stream and transforms the resulting partial block independently from other blocks. 
          // TransformFinalBlock supports input byte arrays of arbitrary length. 
          byte[] obuf = fromBase64cs.TransformFinalBlock(buf_4, 0, nread);
          // A zero-length final read produces an empty result, which is skipped.
          if (obuf.Length != 0) {
            outStream.Write(obuf, 0, obuf.Length);
            final_len = final_len + obuf.Length;
          }
        }
      } while (nread > 0);

      if (disposeStream) {
        outStream.Dispose();
      }

      return final_len;
    }

    // Fills buf from the input unless the end comes first; returns the bytes read.
    private int ReadFully(byte[] buf) {
      int total = 0;
      while (total < buf.Length) {
        int n = this.inStream.Read(buf, total, buf.Length - total);
        if (n <= 0) {
          break;
        }
        total += n;
      }
      return total;
    }

    public void Dispose() {
      this.inStream.Dispose();
    }

  }
}
