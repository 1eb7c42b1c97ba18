/*
 * xUnit tests drive SoapEncryption.Execute with the Get_EncryptData_ and Get_DecryptData_ commands
 * for DES, 3DES and AES. Helpers build input objects whose lengths come from the arrays, run a
 * command and check its result, or capture the thrown SoapException code. Round trips must restore
 * the plaintext from block-aligned ciphertext that is longer than the plaintext. Bad arguments,
 * unknown commands, mismatched lengths and disallowed sizes must give ERR_PARA, and truncated
 * DES/3DES ciphertext must give ERR_NOMEMORY.
 */
using System.Linq;
using System.Text;

using DRADEVIO.OpenApiSDK.Inner.Base;
using DRADEVIO.OpenApiSDK.Inner.Impl;
using Xunit;

namespace DRADEVIO.OpenApiSDK.Tests
{
    public class SoapEncryptionTests
    {
        static readonly byte[] m_desKey = Encoding.ASCII.GetBytes("k3yDes01");
        static readonly byte[] m_text = Encoding.UTF8.GetBytes("SOAP 暗号化 test text");

        /// <summary>
        /// Runs cmd on a fresh SoapEncryption and requires a return value of 0, and objOut[0] equal
        /// to the length of the byte array in objOut[1].
        /// </summary>
        static object[] Run(string cmd, object ipData)
        {
            object[] objOut = { 0, null };
            Assert.Equal(0, new SoapEncryption().Execute(cmd, new object[] { ipData }, objOut));
            Assert.Equal(((byte[])objOut[1]).Length, objOut[0]);
            return objOut;
        }

        /// <summary>
        /// Builds input whose Keylength and Srclength match the arrays; the length tests edit these
        /// fields afterwards so they disagree.
        /// </summary>
        static cEncryptIPData EncryptIn(byte[] key, int blocklength, byte[] source)
        {
            return new cEncryptIPData { Keylength = key.Length, Key = key, Blocklength = blocklength, Srclength = source.Length, Source = source };
        }

        static cDecryptIPData DecryptIn(byte[] key, int blocklength, byte[] destination)
        {
            return new cDecryptIPData { Keylength = key.Length, Key = key, Blocklength = blocklength, Dstlength = destination.Length, Destination = destination };
        }

        static byte[] Encrypt(string alg, byte[] key, int blocklength, byte[] source)
        {
            return (byte[])Run("Get_EncryptData_" + alg, EncryptIn(key, blocklength, source))[1];
        }

        static byte[] Decrypt(string alg, byte[] key, int blocklength, byte[] destination)
        {
            return (byte[])Run("Get_DecryptData_" + alg, DecryptIn(key, blocklength, destination))[1];
        }

        /// <summary>
        /// Returns the ErrorCode of the SoapException that Execute must throw; returning normally
        /// fails the test.
        /// </summary>
        static SoapException.ErrorCode Error(string cmd, object[] objIn, object[] objOut)
        {
            return Assert.Throws<SoapException>(() => new SoapEncryption().Execute(cmd, objIn, objOut)).Code;
        }

        [Fact]
        public void AesRoundTripsWithEachBlockAndKeySize()
        {
            foreach (int bits in new[] { 128, 192, 256 })
            {
                // Key bytes 1, 2, … of length bits/8: 16, 24 or 32 bytes for block sizes 128, 192
                // and 256.
                byte[] key = Enumerable.Range(1, bits / 8).Select(i => (byte)i).ToArray();
                byte[] encdata = Encrypt("AES", key, bits, m_text);

                // m_text is 24 UTF-8 bytes, since each of the three kanji takes 3. With 24-byte
                // blocks, this check and the next mean the ciphertext is at least 48 bytes.
                Assert.Equal(0, encdata.Length % (bits / 8));
                Assert.True(encdata.Length > m_text.Length);
                Assert.Equal(m_text, Decrypt("AES", key, bits, encdata));
            }
        }

        [Fact]
        public void DesRoundTrips()
        {
            byte[] encdata = Encrypt("DES", m_desKey, 64, m_text);

            // With 8-byte blocks, the 24-byte text must encrypt to at least 32 bytes.
            Assert.Equal(0, encdata.Length % 8);
            Assert.True(encdata.Length > m_text.Length);
            Assert.Equal(m_text, Decrypt("DES", m_desKey, 64, encdata));
        }

        [Fact]
        public void TripleDesRoundTripsAndDiffersFromDes()
        {
            byte[] encdata = Encrypt("3DES", m_desKey, 64, m_text);

            Assert.Equal(0, encdata.Length % 8);
            // The same key and text must give different ciphertext under 3DES than under DES.
            Assert.NotEqual(Encrypt("DES", m_desKey, 64, m_text), encdata);
            Assert.Equal(m_text, Decrypt("3DES", m_desKey, 64, encdata));
        }

        [Fact]
        public void CorruptedDesCiphertextIsNoMemory()
        {
            foreach (string alg in new[] { "DES", "3DES" })
            {
                byte[] encdata = Encrypt(alg, m_desKey, 64, m_text);
                // Removing the last byte leaves a length that is not a multiple of 8; the expected
                // code is ERR_NOMEMORY, not ERR_PARA.
                byte[] corrupted = encdata.Take(encdata.Length - 1).ToArray();

                Assert.Equal(SoapException.ErrorCode.ERR_NOMEMORY, Error("Get_DecryptData_" + alg, new object[] { DecryptIn(m_desKey, 64, corrupted) }, new object[] { 0, null }));
            }
        }

        [Fact]
        public void MissingArgumentsAndUnknownCmdAreParaErrors()
        {
            object[] objIn = { EncryptIn(m_desKey, 64, m_text) };

            // Cases in order: a null input object, null in the count slot, an encrypt object given
            // to a decrypt command, and an algorithm name with no handler.
            Assert.Equal(SoapException.ErrorCode.ERR_PARA, Error("Get_EncryptData_DES", new object[] { null }, new object[] { 0, null }));
            Assert.Equal(SoapException.ErrorCode.ERR_PARA, Error("Get_EncryptData_DES", objIn, new object[] { null, null }));
            Assert.Equal(SoapException.ErrorCode.ERR_PARA, Error("Get_DecryptData_DES", objIn, new object[] { 0, null }));
            Assert.Equal(SoapException.ErrorCode.ERR_PARA, Error("Get_EncryptData_RC4", objIn, new object[] { 0, null }));
        }

        [Fact]
        public void LengthsThatDisagreeWithTheDataAreParaErrors()
        {
            cEncryptIPData badKeylength = EncryptIn(m_desKey, 64, m_text);
            // Keylength 16 disagrees with the 8-byte Key.
            badKeylength.Keylength = 16;
            cEncryptIPData badSrclength = EncryptIn(m_desKey, 64, m_text);
            badSrclength.Srclength--;
            cDecryptIPData badDstlength = DecryptIn(m_desKey, 64, new byte[16]);
            // Dstlength 8 disagrees with the 16-byte Destination.
            badDstlength.Dstlength = 8;

            Assert.Equal(SoapException.ErrorCode.ERR_PARA, Error("Get_EncryptData_AES", new object[] { badKeylength }, new object[] { 0, null }));
            Assert.Equal(SoapException.ErrorCode.ERR_PARA, Error("Get_EncryptData_DES", new object[] { badSrclength }, new object[] { 0, null }));
            Assert.Equal(SoapException.ErrorCode.ERR_PARA, Error("Get_DecryptData_3DES", new object[] { badDstlength }, new object[] { 0, null }));
        }

        [Fact]
        public void KeyAndBlockSizesNotAllowedAreParaErrors()
        {
            byte[] aesKey = new byte[16];

            // Each of these must be rejected: block lengths 100 and 160, a 10-byte AES key, and
            // 7-byte DES and 3DES keys, which are one byte short of the 8-byte key that passes
            // above.
            Assert.Equal(SoapException.ErrorCode.ERR_PARA, Error("Get_EncryptData_AES", new object[] { EncryptIn(aesKey, 100, m_text) }, new object[] { 0, null }));
            Assert.Equal(SoapException.ErrorCode.ERR_PARA, Error("Get_DecryptData_AES", new object[] { DecryptIn(aesKey, 160, new byte[20]) }, new object[] { 0, null }));
            Assert.Equal(SoapException.ErrorCode.ERR_PARA, Error("Get_EncryptData_AES", new object[] { EncryptIn(new byte[10], 128, m_text) }, new object[] { 0, null }));
            Assert.Equal(SoapException.ErrorCode.ERR_PARA, Error("Get_EncryptData_DES", new object[] { EncryptIn(new byte[7], 64, m_text) }, new object[] { 0, null }));
            Assert.Equal(SoapException.ErrorCode.ERR_PARA, Error("Get_DecryptData_3DES", new object[] { DecryptIn(new byte[7], 64, new byte[8]) }, new object[] { 0, null }));
        }
    }
}
