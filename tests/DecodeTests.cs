/*
 * These tests copy the encrypted sample over a temp file, run Decode on it with a key and CRC
 * string, capture console output, and check the decrypted file and the printed messages.
 */
using System;
using System.IO;
using Xunit;

namespace DecoderTest.Tests
{
    // sample.enc: `printf 'DecoderTest sample\n' | openssl enc -aes-256-cbc -pbkdf2 -pass pass:secret`
    public class DecodeTests
    {
        private static string Run(string key, string crc, string path)
        {
            // Overwrite must be allowed because GetTempFileName already creates the file.
            File.Copy(Path.Combine(AppContext.BaseDirectory, "sample.enc"), path, true);
            StringWriter output = new StringWriter();
            // Redirection lets assertions read what StartDecoding prints.
            Console.SetOut(output);
            new Decode(path, key, crc).StartDecoding();
            return output.ToString();
        }

        [Fact]
        public void RightKeyAndCrcDecryptsTheFile()
        {
            string path = Path.GetTempFileName();
            string output = Run("secret", "2191526699", path);

            // Plaintext is expected beside the input, at the path with ".zip" appended.
            Assert.Equal("DecoderTest sample\n", File.ReadAllText(path + ".zip"));
            Assert.Contains("End Decode", output);
            Assert.DoesNotContain("CrcCheck Error", output);
        }

        [Fact]
        public void WrongCrcAndWrongKeyAreReported()
        {
            // One run gives both a wrong CRC and a wrong key, so both errors must appear.
            string output = Run("wrong", "0", Path.GetTempFileName());

            Assert.Contains("CrcCheck Error", output);
            Assert.Contains("CryptoError", output);
            Assert.DoesNotContain("End Decode", output);
        }
    }
}
