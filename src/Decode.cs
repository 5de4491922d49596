/*
 * Decrypts one file with the fscrypt library on a worker thread and reports progress to the
 * console. The constructor stores the input path, decryption string and CRC string. StartDecoding
 * runs DecryptThread and blocks until it finishes. That thread attaches two callbacks, checks the
 * CRC, then writes the decrypted output beside the input with ".zip" appended. Progress,
 * completion and errors reach the console only through those callbacks.
 */
using System;
using System.Linq;
using System.Threading;

using fscrypt;

namespace DecoderTest
{
    public partial class Decode
    {
        #region 멤버변수들

        /// <summary>
        /// Each call to StartDecoding replaces this with a new thread.
        /// </summary>
        private Thread _decryptThread = null;

        private string containerName = "Torrevo";
        /// <summary>
        /// DecryptThread derives the output path from this input path.
        /// </summary>
        private string _tmpFilePath = "";
        private string _tmpZipFilePath = "";

        private string data = "1857771";
        private string crc = "2071577646";

        #endregion


        /// <summary>
        /// Overwrites the field defaults without validation, so null or empty values go straight to
        /// fscrypt.
        /// </summary>
        public Decode(string path,string encryptString,string crcString)
        {
            _tmpFilePath = path;
            data = encryptString;
            crc = crcString;
        }


        /// <summary>
        /// FieldStationCrypt 의 Decrypt 과정에 대한 Callback 메소드. 
        /// </summary>
        private void crypt_Decrypt(ref int msg, ref int data)
        {
             Console.WriteLine (String.Format ("Decrypt--- {0} : {1}\r\n",msg,data));
            switch (msg)
            {
                case (int)fscrypt.MSG.START:
                break;

                case (int)fscrypt.MSG.PROGRESS:
                // ziplib 복호화(TAR 압축 해제) PROGRESS: 70 ~ 90%
                double per = (data / 100d) * 20d;
                Console.WriteLine (String.Format ("Progress --{0} %",70+per));
                break;

                case (int)fscrypt.MSG.END:
                Console.WriteLine ("End Decode\r\n");
                break;

                case (int)fscrypt.MSG.CRYPTOERROR:
                Console.WriteLine ("CryptoError");

                break;
            }
        }

        /// <summary>
        /// Only CRCERROR is reported; any other message from the CRC check is ignored.
        /// </summary>
        private void crypt_CrcCheck(ref int msg, ref int data)
        {
            if (msg == (int)fscrypt.MSG.CRCERROR)
            {
                Console.WriteLine ("CrcCheck Error"); 
            }
        }


        public void StartDecoding()
        {
            _decryptThread = ThreadCreate(this.DecryptThread);
            _decryptThread.Start();
            // Join makes this method synchronous, so the background thread cannot be cut short
            // while the caller waits.
            _decryptThread.Join();
        }

        #region Thread 관련 동작들

        /// <summary>
        /// Returns an unstarted background thread, which does not keep the process alive on its
        /// own.
        /// </summary>
        private Thread ThreadCreate(ParameterizedThreadStart start)
        {
            // Start the child thread.
            Thread _thread = new Thread(start);
            // Set as background thread.
            _thread.IsBackground = true;
            return _thread;
        }

        private void DecryptThread(object obj)
        {
            FieldStationCrypt crypt = new FieldStationCrypt();
            // Handlers must be attached before CheckCrc and DecryptFile run, or their messages go
            // unseen.
            crypt.CrcCheck += crypt_CrcCheck;
            crypt.Decrypt += crypt_Decrypt;

            // For example, "/tmp/a.bin" becomes "/tmp/a.bin.zip".
            _tmpZipFilePath = _tmpFilePath + ".zip";
            // The CRC check only reports a mismatch; decryption goes on either way.
            crypt.CheckCrc(_tmpFilePath, crc);
            crypt.DecryptFile(_tmpFilePath, _tmpZipFilePath, data);
        }
        #endregion
    
    }

  
}
