/*
 * Takes a file path and decryption string from the command line, adds a fixed CRC string, decodes
 * synchronously, then waits for a keypress.
 */
using System;

namespace DecoderTest
{
    class Program
    {
        public static void Main(string[] args)
        {
            // With fewer than two arguments only usage is printed; arguments beyond two are
            // ignored.
            if (args.Length < 2)
            {
                Console.WriteLine("Usage : DecoderTest filepath encryptstring ");
            }
            else
            {
                Console.WriteLine("Please wait, decrypt is in progress..!");

                string filePath = args[0];
                string encryptString = args[1];
                string crcString = "2071577646";
                Decode d = new Decode(filePath,encryptString,crcString);
                // Returns only after the worker thread has finished.
                d.StartDecoding();

                Console.Write("Press any key to continue . . . ");
                Console.ReadKey(true);

            }

        }
    }
}
