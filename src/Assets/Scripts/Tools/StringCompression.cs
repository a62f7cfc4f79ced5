/*
 * Turns text into UTF-8 bytes, compresses them with GZip and encodes the result as Base64;
 * Decompress reverses those three steps.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Tools
{
    /// <summary>
    /// Compresses a string with GZip into Base64 text, and back.
    /// </summary>
    public static class StringCompression
    {
        public static string Compress(string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            using (var output = new MemoryStream())
            {
                // The GZipStream must be disposed before output.ToArray, because disposing writes
                // the final compressed block and the GZip footer.
                using (var zip = new GZipStream(output, CompressionMode.Compress))
                {
                    zip.Write(bytes, 0, bytes.Length);
                }

                return Convert.ToBase64String(output.ToArray());
            }
        }

        public static string Decompress(string compressedText)
        {
            // Input that is not Base64 throws FormatException; Base64 that is not GZip data fails
            // while reading.
            using (var input = new MemoryStream(Convert.FromBase64String(compressedText)))
            using (var zip = new GZipStream(input, CompressionMode.Decompress))
            using (var reader = new StreamReader(zip, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
