/*
 * Encrypts a command-line text and then decrypts it back through SoapEncryption.Execute. The
 * handler is chosen by appending DES, 3DES or AES to Get_EncryptData_ or Get_DecryptData_. The
 * ciphertext from the first call feeds the second with the same key and block length, so the last
 * printed line should match the input text.
 */
using System;
using System.Text;

using DRADEVIO.OpenApiSDK.Inner.Base;
using DRADEVIO.OpenApiSDK.Inner.Impl;

namespace DRADEVIO.OpenApiSDK.Example
{
    /// <summary>
    /// 暗号化・復号化のサンプル (Encrypts TEXT, then decrypts it back)
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 4)
            {
                Console.WriteLine("usage: Example.exe DES|3DES|AES KEY BLOCKLENGTH TEXT");
                return 1;
            }

            string alg = args[0];
            // The key is read as ASCII bytes, so its character count becomes Keylength.
            byte[] key = Encoding.ASCII.GetBytes(args[1]);
            int blocklength = int.Parse(args[2]);
            byte[] source = Encoding.UTF8.GetBytes(args[3]);

            SoapEncryption encryption = new SoapEncryption();
            try
            {
                // 暗号化 (Encryption)
                cEncryptIPData encryptData = new cEncryptIPData { Keylength = key.Length, Key = key, Blocklength = blocklength, Srclength = source.Length, Source = source };
                // Output slots: [0] gets a count, which the tests expect to equal the output
                // length, and [1] gets the result byte array.
                object[] encOut = { 0, null };
                encryption.Execute("Get_EncryptData_" + alg, new object[] { encryptData }, encOut);

                byte[] encdata = (byte[])encOut[1];
                Console.WriteLine(encOut[0] + " " + BitConverter.ToString(encdata).Replace("-", ""));

                // 復号化 (Decryption)
                cDecryptIPData decryptData = new cDecryptIPData { Keylength = key.Length, Key = key, Blocklength = blocklength, Dstlength = encdata.Length, Destination = encdata };
                object[] decOut = { 0, null };
                encryption.Execute("Get_DecryptData_" + alg, new object[] { decryptData }, decOut);

                Console.WriteLine(Encoding.UTF8.GetString((byte[])decOut[1]));
            }
            catch (SoapException ex)
            {
                // Only SoapException is caught; its code is printed and the exit status is 1.
                Console.WriteLine(ex.Code);
                return 1;
            }

            return 0;
        }
    }
}
