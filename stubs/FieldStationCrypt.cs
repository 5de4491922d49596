// Stand-in for the FieldStationCrypt library, which no registry serves. It reads the format of
// `openssl enc -aes-256-cbc -pbkdf2 -pass pass:KEY` and reports errors only through its events.
using System;
using System.IO;
using System.IO.Hashing;
using System.Security.Cryptography;
using System.Text;

namespace fscrypt
{
    public enum MSG { START, PROGRESS, END, CRYPTOERROR, CRCERROR }

    public delegate void CryptEventHandler(ref int msg, ref int data);

    public class FieldStationCrypt
    {
        public event CryptEventHandler Decrypt;
        public event CryptEventHandler CrcCheck;

        /// <summary>
        /// Raises CRCERROR when the file's CRC-32, as a decimal string, is not crc.
        /// </summary>
        public void CheckCrc(string path, string crc)
        {
            string actual = null;
            try
            {
                actual = Crc32.HashToUInt32(File.ReadAllBytes(path)).ToString();
            }
            catch (Exception) { }
            if (actual != crc)
                Raise(CrcCheck, MSG.CRCERROR, 0);
        }

        /// <summary>
        /// Decrypts source into target, raising START, PROGRESS (percent done), then END or CRYPTOERROR.
        /// </summary>
        public void DecryptFile(string source, string target, string key)
        {
            Raise(Decrypt, MSG.START, 0);
            try
            {
                using FileStream input = File.OpenRead(source);
                byte[] header = new byte[16];
                input.ReadExactly(header);
                if (Encoding.ASCII.GetString(header, 0, 8) != "Salted__")
                    throw new CryptographicException("No salt header");
                byte[] keyIv = Rfc2898DeriveBytes.Pbkdf2(key, header[8..], 10000, HashAlgorithmName.SHA256, 48);
                using Aes aes = Aes.Create();
                using CryptoStream crypto = new CryptoStream(input, aes.CreateDecryptor(keyIv[..32], keyIv[32..]), CryptoStreamMode.Read);
                using FileStream output = File.Create(target);
                byte[] buffer = new byte[81920];
                int read;
                while ((read = crypto.Read(buffer, 0, buffer.Length)) > 0)
                {
                    output.Write(buffer, 0, read);
                    Raise(Decrypt, MSG.PROGRESS, (int)(input.Position * 100 / input.Length));
                }
            }
            catch (Exception)
            {
                Raise(Decrypt, MSG.CRYPTOERROR, 0);
                return;
            }
            Raise(Decrypt, MSG.END, 0);
        }

        private static void Raise(CryptEventHandler handler, MSG msg, int data)
        {
            int code = (int)msg;
            handler?.Invoke(ref code, ref data);
        }
    }
}
