/*
 * Frames strings over a stream, one message per frame, and offers Base64 helpers for text that has
 * to travel encoded. WriteString sends the length prefix, then the bytes, then flushes. ReadString
 * reads the prefix, then loops through ReadBytes until exactly that many bytes have arrived.
 * Disposing the wrapper disposes the wrapped stream.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace EvteTo.Hub.Common
{
    /// <summary>
    /// Reads and writes one message a frame: a 4-byte little-endian length, then that many UTF-8 bytes.
    /// </summary>
    [ComVisible(false)]
    public class StreamString : IDisposable
    {
        private readonly Stream ioStream;

        public StreamString(Stream ioStream)
        {
            this.ioStream = ioStream;
        }

        public static string Base64Encode(string plainText)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(plainText));
        }

        public static string Base64Decode(string base64Text)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64Text));
        }

        public string ReadString()
        {
            // BitConverter uses the machine's byte order, so on a little-endian machine a 5-byte
            // message starts with 05 00 00 00.
            int length = BitConverter.ToInt32(ReadBytes(4), 0);
            return Encoding.UTF8.GetString(ReadBytes(length));
        }

        public void WriteString(string outString)
        {
            byte[] outBuffer = Encoding.UTF8.GetBytes(outString);
            ioStream.Write(BitConverter.GetBytes(outBuffer.Length), 0, 4);
            ioStream.Write(outBuffer, 0, outBuffer.Length);
            ioStream.Flush();
        }

        public void Dispose()
        {
            ioStream.Dispose();
        }

        private byte[] ReadBytes(int count)
        {
            byte[] buffer = new byte[count];
            // A single Read may return fewer bytes than asked, so the loop keeps reading, and a
            // return of 0 means the other end has closed.
            for (int read = 0; read < count;)
            {
                int got = ioStream.Read(buffer, read, count - read);
                if (got == 0)
                {
                    throw new EndOfStreamException("The pipe closed before the whole message arrived.");
                }

                read += got;
            }

            return buffer;
        }
    }
}
