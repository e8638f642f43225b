/*
 * Encodes bytes read from a stream into Base64 text and hands it out in pieces of bounded length.
 * ReadToEncodedBlock takes up to three bytes at a time from GetEncodedBytes, which refills a byte
 * queue from the stream, and maps each 6-bit group to a character of the alphabet table, padding a
 * short final group with '='. Text beyond the requested length stays in bufferedEncodedBlock and
 * is returned first by the next call, so calls build on each other's state. ReadEncodedBlock_Naive
 * encodes one stream read directly and uses neither the queue nor the buffer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using QuameLor.Core.ClassExtensions;


namespace QuameLor.Core.Encoding {

  /// <summary>
  /// Class for convert bytestream to Base64 encoded string
  /// </summary>
  public class Base64Reader {
    /// <summary>
    /// The 64-character alphabet, indexed by a 6-bit value from 0 to 63.
    /// </summary>
    static readonly char[] base64 = new char[]{'A','B','C','D','E','F','G','H','I','J','K','L','M','N','O','P',
                                               'Q','R','S','T','U','V','W','X','Y','Z','a','b','c','d','e','f',
                                               'g','h','i','j','k','l','m','n','o','p','q','r','s','t','u','v',
                                               'w','x','y','z','0','1','2','3','4','5','6','7','8','9','+','/'
                                              };

    private const char PadChar = '=';
    private readonly Stream input;
    private readonly StringBuilder bufferedEncodedBlock;
    /// <summary>
    /// 51 bytes form 17 three-byte groups, which encode to 68 characters, the default block length.
    /// </summary>
    private const int ByteBlockCount = 51;
    private readonly Queue<byte> queue = new Queue<byte>();

    /// <summary>
    /// Deffault constructor
    /// </summary>
    /// <param name="input"> Input stream with bytes</param>
    public Base64Reader(Stream input) {
      this.input = input;
      this.bufferedEncodedBlock = new StringBuilder();
    }

    /// <summary>
    /// Encodes bytes from stream to Base64 string
    /// </summary>
    /// <param name="maxEncodedBlockLength">Maximum length of the encoded block. Ex: 64 or 76</param>
    /// <returns>Base64 encoded string</returns>
    [Obsolete()]
    public string ReadEncodedBlock_Naive(int maxEncodedBlockLength = 68) {
      var encoded = new StringBuilder();
      // The length is rounded down to a multiple of 4, so 70 becomes 68; any value below 4 rounds
      // to 0 or less and throws.
      var len8 = maxEncodedBlockLength - (maxEncodedBlockLength % 4);
      if (len8 < 4) throw new ArgumentException("maxEncodedBlockLength must be greater than 4 and multiple of 4");

      // Three bytes encode to four characters, so 68 characters allow 51 bytes.
      var temp = new byte[(int)(len8 * 0.75)];/* 3/4 = 0,75 */
      // A single Read may return fewer bytes than requested, and the returned text is then
      // shorter.
      var read = input.Read(temp, 0, temp.Length);
      if (read > 0) {
        int bTemp;/*1th 6bit from first byte*/
        int bTemp2;/*2th 6bit from 2th byte and first 2bit*/
        int bTemp3;/*3th 6bit from 3th byte and 4 first bit*/
        int bTemp4;/*last 6bit from last byte*/
        int i = 0, n = 0;

        for (i = 0; i < read; i += 3) {
          // With three or more bytes left, the group yields 4 characters; with two, 3 characters
          // and one '='; with one, 2 characters and two '='.
          n = read - i;//number of bytes is still unconverted

          // For the bytes 0x4D 0x61, the groups are 19, 22 and 4, which gives "TWE=".
          bTemp = (temp[i] & 0xFC) >> 2;
          encoded.Append(base64[bTemp]);
          if (n >= 1) {
            bTemp2 = (temp[i] & 0x3) << 4;
            if (n >= 2) {
              bTemp2 |= (temp[i + 1] & 0xF0) >> 4;
              encoded.Append(base64[bTemp2]);
              bTemp3 = (temp[i + 1] & 0xF) << 2;
              if (n >= 3) {
                bTemp3 |= (temp[i + 2] & 0xC0) >> 6;
                encoded.Append(base64[bTemp3]);
                bTemp4 = temp[i + 2] & 0x3F;
                encoded.Append(base64[bTemp4]);
              }
              else {
                encoded.Append(base64[bTemp3]);
                encoded.Append(PadChar);
              }
            }
            else {
              encoded.Append(base64[bTemp2]);
              encoded.Append(PadChar);
              encoded.Append(PadChar);
            }
          }
        }
      }
      return encoded.ToString();
    }

    private int ReadBytesFromStream(byte[] buffer, int offset, int count) {
      return input.Read(buffer, offset, count);
    }

    private int GetEncodedBytes(byte[] buffer, int offset, int count) {
      // The queue is refilled only when it holds fewer bytes than requested. Each read asks only
      // for the room left, so the queue never holds more than ByteBlockCount bytes.
      if (queue.Count < count) {
        var tmp_block = new byte[ByteBlockCount];
        int nbytes;
        do {
          nbytes = ReadBytesFromStream(tmp_block, 0, ByteBlockCount - queue.Count);
          if (nbytes > 0) queue.Enqueue(tmp_block, 0, nbytes);
          if (nbytes <= 0) break;
        } while (queue.Count < ByteBlockCount);
      }
      // This returns fewer than count bytes only when the stream has run out, and 0 means no input
      // is left.
      return queue.Dequeue(buffer, offset, Math.Min(count, queue.Count));
    }

    /// <summary>
    /// Encodes bytes from stream to Base64 string
    /// </summary>
    /// <param name="maxEncodedBlockLength">Maximum length of the encoded block. Ex: 64 or 76</param>
    /// <returns>Base64 encoded string</returns>
    public string ReadToEncodedBlock(int maxEncodedBlockLength = 68) {
      var bytes = new byte[3];
      int nbytes, A, B, C, X;

      // Each pass adds four characters, so the buffer can overshoot the limit. With a limit of 70,
      // it grows from 68 to 72.
      while (this.bufferedEncodedBlock.Length < maxEncodedBlockLength) {
        nbytes = GetEncodedBytes(bytes, 0, bytes.Length);
        if (nbytes == 0) break;
        {
          // nbytes is at most 3, so this body runs once, with i equal to 0.
          for (int i = 0; i < nbytes; i += 3) {
            A = (bytes[i] & 0xFC) >> 2;
            bufferedEncodedBlock.Append(base64[A]);
            if (nbytes >= 1) {
              B = (bytes[i] & 0x3) << 4;
              if (nbytes >= 2) {
                B |= (bytes[i + 1] & 0xF0) >> 4;
                bufferedEncodedBlock.Append(base64[B]);
                C = (bytes[i + 1] & 0xF) << 2;
                if (nbytes >= 3) {
                  C |= (bytes[i + 2] & 0xC0) >> 6;
                  bufferedEncodedBlock.Append(base64[C]);
                  X = bytes[i + 2] & 0x3F;
                  bufferedEncodedBlock.Append(base64[X]);
                }
                else {
                  bufferedEncodedBlock.Append(base64[C]).Append(PadChar);
                }
              }
              else {
                bufferedEncodedBlock.Append(base64[B]).Append(PadChar).Append(PadChar);
              }
            }
          }
        }
      }
      string result;
      // The overshoot is kept for the next call. From 72 buffered characters, 70 are returned and
      // 2 remain.
      if (this.bufferedEncodedBlock.Length > maxEncodedBlockLength) {
        result = this.bufferedEncodedBlock.Substring(0, maxEncodedBlockLength);
        this.bufferedEncodedBlock.Remove(0, maxEncodedBlockLength);
      }
      else {
        // This returns an empty string once both the stream and the buffer are exhausted.
        result = this.bufferedEncodedBlock.ToString();
        this.bufferedEncodedBlock.Clear();
      }
      return result;
    }
  }
}
