/*
 * Encrypts and decrypts byte data for a SOAP command layer using single DES, DES applied three
 * times, or Rijndael in CBC mode. Each Get_* entry point checks that objIn[0] and objOut[0] are
 * non-null and reads the key, lengths and data out of objIn[0] by reflection through
 * GetEncryptDataIn or GetDecryptDataIn. It then runs the cipher and writes the result length to
 * objOut[0] and a copy of the result bytes to objOut[1]. DES work goes to a native library through
 * DesEncrypt and DesDecrypt, while Rijndael uses the managed class with a fixed IV chosen by block
 * size in GetIV. Every method logs the stack trace of any exception and rethrows it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Diagnostics;
using System.Security.Cryptography;

using DRADEVIO.OpenApiSDK.Inner.Base;
using SoapException = DRADEVIO.OpenApiSDK.Inner.Base.SoapException;

namespace DRADEVIO.OpenApiSDK.Inner.Impl
{
    /// <summary>
    /// Uses m_debugLog, GetObjectValue and GetOuterStructNameSpace from the base class; apart from
    /// the three read-only IV tables it keeps no state between calls, so the entry points can be
    /// called in any order.
    /// </summary>
    public class SoapEncryption : SdkSoapBase
    {
        /// <summary>
        /// 解読対象データ(Decrypting Data)
        /// </summary>
        public struct sDecryptDataIn
        {
            /// <summary>
            /// Declared key length in bytes; GetDecryptDataIn requires it to equal Key.Length, and
            /// the AES path multiplies it by 8 to compare it against legal key sizes in bits.
            /// </summary>
            public int Keylength;
            public byte[] Key;
            /// <summary>
            /// Block size in bits, read only by the AES path; only 128, 192 and 256 pass both
            /// CheckKeySizes and GetIV.
            /// </summary>
            public int Blocklength;
            /// <summary>
            /// Ciphertext byte count; it must equal Destination.Length and is the count handed to
            /// TransformFinalBlock.
            /// </summary>
            public int Dstlength;
            /// <summary>
            /// Holds the ciphertext that is to be decrypted.
            /// </summary>
            public byte[] Destination;
        }

        /// <summary>
        /// 暗号化対象データ(Encrypting Data)
        /// </summary>
        private struct sEncryptDataIn
        {
            /// <summary>
            /// Same roles as in sDecryptDataIn, with Srclength and Source describing the plaintext
            /// to encrypt.
            /// </summary>
            public int Keylength;
            public byte[] Key;
            public int Blocklength;
            public int Srclength;
            public byte[] Source;
        }


        #region DLLインポート(WINDOWS)
        /// <summary>
        /// Native DES encryption in place on lpData; pSize goes in as the data length, and when the
        /// call fails with a nonzero pSize, DesEncrypt treats that value as the buffer size to
        /// allocate and retries.
        /// </summary>
        [DllImport("KMENC.dll", CharSet = CharSet.Ansi, SetLastError = false, ExactSpelling = false, CallingConvention = CallingConvention.Winapi, PreserveSig = true)]
        public static extern bool KMDesEncrypt(byte[] lpKey,
                                            [In,Out] byte[] lpData,
                                            int datalength,
                                            ref Int32 pSize);
        
        /// <summary>
        /// Native DES decryption in place; pDatalength goes in as the ciphertext length and comes
        /// back as the plaintext length, which DesDecrypt uses to trim the result.
        /// </summary>
        [DllImport("KMENC.dll", CharSet = CharSet.Ansi, SetLastError = false, ExactSpelling = false, CallingConvention = CallingConvention.Winapi, PreserveSig = true)]
        public static extern bool KMDesDecrypt(byte[] lpKey,
                                                [In,Out] byte[] lpData,
                                                ref Int32 pDatalength);
        #endregion


        /// <summary>
        /// IV for 128-bit blocks, 16 bytes long; GetIV returns it for both encryption and
        /// decryption, so both directions of a call pair use the same vector.
        /// </summary>
        readonly byte[] clearVector128 = { 0x76, 0xB6, 0x2F, 0x8C, 
                                             0x0B, 0xBD, 0x99, 0x21, 
                                             0x98, 0xD7, 0x8B, 0xEB, 
                                             0xC2, 0xAC, 0xB2, 0x08 
                                         };

        /// <summary>
        /// IV for 192-bit blocks, 24 bytes long, matching Blocklength / 8.
        /// </summary>
        readonly byte[] clearVector192 = { 0xA4, 0x02, 0x4C, 0x82,
                                             0xF7, 0xB5, 0xEE, 0x51,
                                             0x95, 0x8A, 0x66, 0x23,
                                             0x3A, 0xAB, 0x72, 0x35,
                                             0x0E, 0x8C, 0xD1, 0xC7,
                                             0x90, 0x20, 0x37, 0x34 
                                         };

        /// <summary>
        /// IV for 256-bit blocks, 32 bytes long, matching Blocklength / 8.
        /// </summary>
        readonly byte[] clearVector256 = { 0xBE, 0x20, 0x52, 0x04, 
                                             0x32, 0x1C, 0xCD, 0x60, 
                                             0x1F, 0xD0, 0x08, 0x97, 
                                             0x9B, 0x14, 0x26, 0x2B,
                                             0xAA, 0xB4, 0xC7, 0x9E, 
                                             0x2A, 0x67, 0x0B, 0xE4,
                                             0x1B, 0xBE, 0xB9, 0xC4, 
                                             0x72, 0x9C, 0x6E, 0xBE 
                                         };

        /// <summary>
        /// Single DES: GetEncryptDataIn has already confirmed that Key.Length equals Keylength, and
        /// this method further requires exactly 8 key bytes. The whole Source is encrypted through
        /// DesEncrypt, and success returns 0 because every failure is thrown instead. cmd is not
        /// read.
        /// </summary>
        protected int Get_EncryptData_DES(string cmd, object[] objIn, object[] objOut)
        {
            try
            {
                // 引数チェック
                if (objIn[0] == null)
                {

                    throw new SoapException( SoapException.ErrorCode.ERR_PARA, null);
                }
                // objOut[0] must be non-null on entry even though it is overwritten with the
                // result length below.
                if (objOut[0] == null)
                {

                    throw new SoapException( SoapException.ErrorCode.ERR_PARA, null);
                }

                // 暗号化対象データ取得
                sEncryptDataIn encryptData = GetEncryptDataIn(objIn);

                // Key長チェック
                if (encryptData.Key.Length != 8)
                {
                    m_debugLog.OutputFormattedDebugString("    【ERR_PARA】(Get_EncryptData)    (cEncryptIPData.Key.Length)");

                    throw new SoapException( SoapException.ErrorCode.ERR_PARA, null);
                }

                byte[] encdata;
                // DesEncrypt works on copies, so encryptData.Source and Key are left unchanged.
                DesEncrypt(encryptData.Key, encryptData.Source, out encdata);

                // 暗号化したデータを戻す
                objOut[0] = encdata.Length;
                // objOut needs at least two slots; the clone gives the caller its own array.
                objOut[1] = encdata.Clone();
            }
            catch (Exception ex)
            {
                m_debugLog.OutputFormattedDebugString(ex.StackTrace);

                // throw; keeps the original exception and stack trace, so a SoapException error
                // code reaches the caller unchanged.
                throw;
            }

            return 0;
        }

        /// <summary>
        /// Applies single DES three times with the same 8-byte key, feeding each pass's output into
        /// the next; if the native call asks for a larger buffer on a pass, the data grows, so the
        /// final length can exceed Srclength.
        /// </summary>
        protected int Get_EncryptData_3DES(string cmd, object[] objIn, object[] objOut)
        {
            try
            {
                // 引数チェック
                if (objIn[0] == null)
                {

                    throw new SoapException( SoapException.ErrorCode.ERR_PARA, null);
                }
                if (objOut[0] == null)
                {

                    throw new SoapException( SoapException.ErrorCode.ERR_PARA, null);
                }

                // 暗号化対象データ取得
                sEncryptDataIn encryptData = GetEncryptDataIn(objIn);

                if (encryptData.Key.Length != 8)
                {
                    m_debugLog.OutputFormattedDebugString("    【ERR_PARA】(Get_EncryptData)    (cEncryptIPData.Key.Length)");

                    throw new SoapException( SoapException.ErrorCode.ERR_PARA, null);
                }

                // Starts from a copy so that the loop's reassignments never touch the caller's
                // Source array.
                byte[] srcdata = (byte[])encryptData.Source.Clone();
                byte[] encdata = null;
                // Get_DecryptData_3DES undoes these passes by running three DES decryption passes
                // with the same key.
                for (int count = 0; count < 3; count++)
                {
                    DesEncrypt(encryptData.Key, srcdata, out encdata);
                    srcdata = (byte[])encdata.Clone();
                }

                // 暗号化したデータを戻す
                objOut[0] = encdata.Length;
                objOut[1] = encdata.Clone();
            }
            catch (Exception ex)
            {
                m_debugLog.OutputFormattedDebugString(ex.StackTrace);

                throw;
            }

            return 0;
        }

        /// <summary>
        /// Rijndael in CBC mode with the class's default PKCS7 padding, so the output is Srclength
        /// rounded up to the next whole block. For example, 20 bytes with a 128-bit block give 32
        /// bytes, and 32 bytes give 48.
        /// </summary>
        protected int Get_EncryptData_AES(string cmd, object[] objIn, object[] objOut)
        {
            try
            {
                // 引数チェック
                if (objIn[0] == null)
                {

                    throw new SoapException( SoapException.ErrorCode.ERR_PARA, null);
                }
                if (objOut[0] == null)
                {

                    throw new SoapException( SoapException.ErrorCode.ERR_PARA, null);
                }
                // 暗号化対象データ取得
                sEncryptDataIn encryptData = GetEncryptDataIn(objIn);

                // 暗号化処理開始
                Rijndael rijndael = new RijndaelManaged();

                // Rijndael's legal block sizes run from 128 to 256 in steps of 64, so only 128,
                // 192 and 256 pass, the same values GetIV accepts.
                CheckKeySizes(rijndael.LegalBlockSizes,encryptData.Blocklength);

                // Keylength is in bytes, so keys of 16, 24 or 32 bytes give 128, 192 or 256 bits
                // and pass.
                CheckKeySizes(rijndael.LegalKeySizes, encryptData.Keylength * 8);

                // The IV length in bytes is Blocklength / 8, which CreateEncryptor requires for
                // the block size set below.
                byte[] iv = GetIV(encryptData.Blocklength);

                //暗号化アルゴリズムの BlockSize プロパティを encryptData.Blocklength に設定する。
                rijndael.BlockSize = encryptData.Blocklength;
                rijndael.Mode = CipherMode.CBC;

                // BlockSize must already be set here so the IV length is checked against the
                // chosen block size rather than the default.
                ICryptoTransform encryptor = rijndael.CreateEncryptor(encryptData.Key, iv);
                // Srclength was checked to equal Source.Length, so the whole source is encrypted
                // in one call.
                byte[] post = encryptor.TransformFinalBlock(encryptData.Source, 0, encryptData.Srclength);

                objOut[0] = post.Length;
                objOut[1] = post.Clone();
            }
            catch (Exception ex)
            {
                m_debugLog.OutputFormattedDebugString(ex.StackTrace);

                throw;
            }

            return 0;
        }
        /// <summary>
        /// Both length checks throw ERR_PARA when a declared length disagrees with the actual array
        /// length.
        /// </summary>
        private sEncryptDataIn GetEncryptDataIn(object[] objIn)
        {
            try
            {
                sEncryptDataIn encryptData = new sEncryptDataIn();


                // 暗号化用対象データ取得 
                Assembly rootAsm = Assembly.GetAssembly(objIn[0].GetType());

                // The unboxing and array casts throw InvalidCastException if a reflected member
                // has another type; no conversion is attempted.
                encryptData.Keylength = (int)GetStructData(rootAsm, objIn[0], "cEncryptIPData.Keylength");

                encryptData.Key = (byte[])GetStructData(rootAsm, objIn[0], "cEncryptIPData.Key");

                encryptData.Blocklength = (int)GetStructData(rootAsm, objIn[0], "cEncryptIPData.Blocklength");

                encryptData.Srclength = (int)GetStructData(rootAsm, objIn[0], "cEncryptIPData.Srclength");

                encryptData.Source = (byte[])GetStructData(rootAsm, objIn[0], "cEncryptIPData.Source");

                // Key長チェック
                if (encryptData.Key.Length != encryptData.Keylength)
                {
                    m_debugLog.OutputFormattedDebugString("    【ERR_PARA】(Get_EncryptData)    (cEncryptIPData.Keylength)");

                    throw new SoapException( SoapException.ErrorCode.ERR_PARA,null);
                }


                //暗号データ 対象長チェック
                if (encryptData.Source.Length != encryptData.Srclength)
                {
                    m_debugLog.OutputFormattedDebugString("    【ERR_PARA】(Get_EncryptData)    (cEncryptIPData.Srclength)");

                    throw new SoapException( SoapException.ErrorCode.ERR_PARA, null);
                }

                return encryptData;
            }
            catch (Exception ex)
            {
                m_debugLog.OutputFormattedDebugString(ex.StackTrace);

                throw;
            }
        }

        /// <summary>
        /// Mirror of Get_EncryptData_DES: the 8-byte key check, one native DES decryption, and the
        /// result length and copy in objOut[0] and objOut[1].
        /// </summary>
        protected int Get_DecryptData_DES(string cmd, object[] objIn, object[] objOut)
        {
            try
            {
                // 引数チェック
                if (objIn[0] == null)
                {

                    throw new SoapException( SoapException.ErrorCode.ERR_PARA, null);
                }
                if (objOut[0] == null)
                {

                    throw new SoapException( SoapException.ErrorCode.ERR_PARA, null);
                }

                //復号化対象データ取得
                sDecryptDataIn decryptData = GetDecryptDataIn(objIn);

                // Key長チェック
                if (decryptData.Key.Length != 8)
                {
                    m_debugLog.OutputFormattedDebugString("    【ERR_PARA】(Get_DecryptData)    (cDecryptIPData.Key.Length)");

                    throw new SoapException( SoapException.ErrorCode.ERR_PARA, null);
                }

                byte[] decdata;
                // The result is already trimmed to the plaintext length the native call reported.
                DesDecrypt(decryptData.Key, decryptData.Destination, out decdata);

                // 復号化したデータを戻す
                objOut[0] = decdata.Length;
                objOut[1] = decdata.Clone();
            }
            catch (Exception ex)
            {
                m_debugLog.OutputFormattedDebugString(ex.StackTrace);

                throw;
            }

            return 0;
        }
        /// <summary>
        /// Reverses Get_EncryptData_3DES by decrypting three times with the same key; each pass may
        /// shorten the data to the length the native routine reports.
        /// </summary>
        protected int Get_DecryptData_3DES(string cmd, object[] objIn, object[] objOut)
        {
            try
            {
                // 引数チェック
                if (objIn[0] == null)
                {

                    throw new SoapException( SoapException.ErrorCode.ERR_PARA, null);
                }
                if (objOut[0] == null)
                {

                    throw new SoapException( SoapException.ErrorCode.ERR_PARA, null);
                }

                //復号化対象データ取得
                sDecryptDataIn decryptData = GetDecryptDataIn(objIn);

                // Key長チェック
                if (decryptData.Key.Length != 8)
                {
                    m_debugLog.OutputFormattedDebugString("    【ERR_PARA】(Get_DecryptData)    (cDecryptIPData.Key.Length)");

                    throw new SoapException( SoapException.ErrorCode.ERR_PARA, null);
                }

                byte[] destination = (byte[])decryptData.Destination.Clone();
                byte[] decdata = null;
                for (int count = 0; count < 3; count++)
                {
                    DesDecrypt(decryptData.Key, destination, out decdata);
                    destination = (byte[])decdata.Clone();
                }

                // 復号化したデータを戻す
                objOut[0] = decdata.Length;
                objOut[1] = decdata.Clone();
            }
            catch (Exception ex)
            {
                m_debugLog.OutputFormattedDebugString(ex.StackTrace);

                throw;
            }

            return 0;
        }

        /// <summary>
        /// Mirrors Get_EncryptData_AES with the same checks, IV and mode. TransformFinalBlock
        /// strips the padding, so the result can be shorter than Dstlength. A wrong key or damaged
        /// data usually surfaces as a CryptographicException from the padding check, which is
        /// logged and rethrown.
        /// </summary>
        protected int Get_DecryptData_AES(string cmd, object[] objIn, object[] objOut)
        {
            try
            {
                // 引数チェック
                if (objIn[0] == null)
                {

                    throw new SoapException( SoapException.ErrorCode.ERR_PARA, null);
                }
                if (objOut[0] == null)
                {

                    throw new SoapException( SoapException.ErrorCode.ERR_PARA, null);
                }

                //復号化対象データ取得
                sDecryptDataIn decryptData = GetDecryptDataIn(objIn);

                // 復号処理開始
                Rijndael rijndael = new RijndaelManaged();

                //暗号化アルゴリズムの復号化ブロックのビット数 decryptData.Blocklength をLegalBlockSizes（暗号化ブロックのビット数）と比較してビット数の妥当性チェック。
                CheckKeySizes(rijndael.LegalBlockSizes, decryptData.Blocklength);

                //暗号化アルゴリズムの鍵のビット数 decryptData.Keylength * 8 をLegalKeySizes（暗号化鍵のビット数）と比較してビット数の妥当性チェック。
                CheckKeySizes(rijndael.LegalKeySizes, decryptData.Keylength * 8);


                // The IV must be the table used for encryption at this block size, or the first
                // decrypted block comes out wrong.
                byte[] clearVector = GetIV(decryptData.Blocklength);

                rijndael.Mode = CipherMode.CBC;

                //暗号化アルゴリズムの BlockSize プロパティを decryptData.Blocklength に設定する。
                rijndael.BlockSize = decryptData.Blocklength;

                ICryptoTransform decryptor = rijndael.CreateDecryptor(decryptData.Key, clearVector);
                // Dstlength equals Destination.Length by the earlier check, so all ciphertext is
                // processed.
                byte[] decdata = decryptor.TransformFinalBlock(decryptData.Destination, 0, decryptData.Dstlength);


                // 復号化したデータを戻す
                objOut[0] = decdata.Length;
                objOut[1] = decdata.Clone();
            }
            catch (Exception ex)
            {
                m_debugLog.OutputFormattedDebugString(ex.StackTrace);

                throw;
            }

            return 0;
        }
        /// <summary>
        /// PRC_解読情報用OUT引き数取得
        /// </summary>
        /// <param name="objIn">[IN] 解読情報用OUT引き数データ(SOAPﾒｯｾｰｼﾞ)</param>
        /// <returns>解読対象データ</returns>
        private sDecryptDataIn GetDecryptDataIn(object[] objIn)
        {
            try
            {
                sDecryptDataIn decryptData = new sDecryptDataIn();
                // 復号化用対象データ取得                       
                Assembly rootAsm = Assembly.GetAssembly(objIn[0].GetType());


                // Same reflection pattern as GetEncryptDataIn, reading the cDecryptIPData members
                // instead.
                decryptData.Keylength = (int)GetStructData(rootAsm, objIn[0], "cDecryptIPData.Keylength");

                decryptData.Key = (byte[])GetStructData(rootAsm, objIn[0], "cDecryptIPData.Key");

                decryptData.Blocklength = (int)GetStructData(rootAsm, objIn[0], "cDecryptIPData.Blocklength");

                decryptData.Dstlength = (int)GetStructData(rootAsm, objIn[0], "cDecryptIPData.Dstlength");

                decryptData.Destination = (byte[])GetStructData(rootAsm, objIn[0], "cDecryptIPData.Destination");

                // Key長チェック
                if (decryptData.Key.Length != decryptData.Keylength)
                {
                    m_debugLog.OutputFormattedDebugString("    【ERR_PARA】(Get_DecryptData)    (cDecryptIPData.Keylength)");

                    throw new SoapException( SoapException.ErrorCode.ERR_PARA,null);
                }

                //暗号データ 対象長チェック
                if (decryptData.Destination.Length != decryptData.Dstlength)
                {
                    m_debugLog.OutputFormattedDebugString("    【ERR_PARA】(Get_DecryptData)    (cDecryptIPData.Dstlength)");

                    throw new SoapException( SoapException.ErrorCode.ERR_PARA,null);
                }

                return decryptData;
            }
            catch (Exception ex)
            {
                m_debugLog.OutputFormattedDebugString(ex.StackTrace);

                throw;
            }
        }

        /// <summary>
        /// XMLメッセージから、名前空間、型名、変数名を元に、MIエンキャプ値を取得する
        /// </summary>
        /// <param name="rootAsm">該当のアセンブリ</param>
        /// <param name="parentObj">変数を含んでいる親オブジェクト</param>
        /// <param name="mem">構造体名.メンバ変数名</param>
        /// <returns>取得した値</returns>
        private object GetStructData(Assembly rootAsm,object parentObj,string mem)
        {
            object outValue = null;

            try
            {
                // A false result from GetObjectValue, such as a member that cannot be found, is
                // reported as ERR_PARA; outValue stays null unless the lookup succeeds.
                if(GetObjectValue(rootAsm,GetOuterStructNameSpace(),mem,parentObj,ref outValue) != true)
                {
                    throw new SoapException(SoapException.ErrorCode.ERR_PARA, null);
                }

                return outValue;
            }
            catch (Exception ex)
            {
                m_debugLog.OutputFormattedDebugString(ex.StackTrace);

                throw;
            }            
        }

        /// <summary>
        /// DES暗号化処理
        /// </summary>
        /// <param name="key">暗号化鍵　(Encryption Key)</param>
        /// <param name="source">暗号化対象データ　(Source Data)</param>
        /// <param name="encdata">暗号したデータ　(Encoded Data)</param>
        void DesEncrypt(byte[] key, byte[] source, out byte[] encdata)
        {
            try
            {
                // Encryption runs in place, so it works on a copy and the caller's source keeps
                // its contents.
                encdata = (byte[])source.Clone();
                // The native call gets a fresh copy of the key on each attempt, so nothing it does
                // to that buffer reaches the caller's key or the retry.
                byte[] encryptKey = (byte[])key.Clone();

                // i_Size enters as the data length; after a failure, a nonzero value is read as
                // the buffer size the output needs.
                Int32 i_Size = source.Length;
                if (!KMDesEncrypt(encryptKey,
                                encdata,
                                encdata.Length,
                                ref i_Size))
                {
                    // Retry path: for example, an 18-byte source for which the native call reports
                    // 24 gets a 24-byte buffer holding the 18 source bytes followed by zeros, and
                    // the call is repeated with datalength 18. A second failure, or a reported
                    // size of 0, throws ERR_NOMEMORY.
                    if (i_Size != 0)
                    {
                        encdata = new byte[i_Size];

                        source.CopyTo(encdata, 0);

                        encryptKey = (byte[])key.Clone();

                        if (!KMDesEncrypt(encryptKey,
                                        encdata,
                                        source.Length,
                                        ref i_Size))
                        {
                            // 暗号化エラー
                            throw new SoapException(SoapException.ErrorCode.ERR_NOMEMORY, null);

                        }
                    }
                    else
                    {
                        // 暗号化エラー
                        throw new SoapException(SoapException.ErrorCode.ERR_NOMEMORY, null);
                    }
                }
            }
            catch (Exception ex)
            {
                m_debugLog.OutputFormattedDebugString(ex.StackTrace);

                throw;
            }

        }

        /// <summary>
        /// DES復号化処理
        /// </summary>
        /// <param name="key">復号化鍵 (Decryption Key)</param>
        /// <param name="destination">解読対象データ (Decrypting Data)</param>
        /// <param name="decdata">復号データ (Decoded Data)</param>
        void DesDecrypt(byte[] key, byte[] destination, out byte[] decdata)
        {
            try
            {
                decdata = (byte[])destination.Clone();
                byte[] decryptKey = (byte[])key.Clone();

                // i_Size enters as the ciphertext length and returns as the plaintext length.
                Int32 i_Size = destination.Length;
                // Any native failure throws ERR_NOMEMORY, and there is no retry as in DesEncrypt.
                if (!KMDesDecrypt(decryptKey,
                                    decdata,
                                    ref i_Size))
                {
                    // 暗号化エラー
                    throw new SoapException(SoapException.ErrorCode.ERR_NOMEMORY, null);
                    
                }

                // Trims to the reported length: 16 bytes in and 11 reported out give an 11-byte
                // array. A reported length equal to or above the input keeps the full buffer.
                if (i_Size < destination.Length)
                {
                    byte[] resdec = new byte[i_Size];

                    for (int i = 0; i < resdec.Length; i++)
                    {
                        resdec[i] = decdata[i];
                    }
                    decdata = (byte[])resdec.Clone();
                }
            }
            catch (Exception ex)
            {
                m_debugLog.OutputFormattedDebugString(ex.StackTrace);

                throw;
            }
        }

        /// <summary>
        /// Accepts chkdata only if it equals a size reached by stepping from MinSize to MaxSize in
        /// SkipSize steps. For example, the range 128..256 with step 64 yields 128, 192 and 256, so
        /// 160 fails. break leaves only the inner loop, and later ranges are still scanned with the
        /// flag kept true.
        /// </summary>
        private void CheckKeySizes(KeySizes[] keys, int chkdata)
        {
            try
            {
                bool bUsableKey = false; 

                foreach (KeySizes keySize in keys)
                {
                    for (int size = keySize.MinSize; size <= keySize.MaxSize; size += keySize.SkipSize)
                    {
                        //指定したブロックモードで使用できるデータ長が指定の値と一致する場合、trueを戻す
                        if (size == chkdata)
                        {
                            bUsableKey = true; //true = UsableKey
                            break;
                        }
                    }
                }
                // Also reached when keys is empty, since the flag then never becomes true.
                if (bUsableKey == false)
                {
                    m_debugLog.OutputFormattedDebugString("    【ERR_PARA】(Get_DecryptData/Get_EncryptData)    <Illegual Param:Blocklength/Keylength>");
                    throw new SoapException(SoapException.ErrorCode.ERR_PARA, null);
                }
            }
            catch (Exception ex)
            {
                m_debugLog.OutputFormattedDebugString(ex.StackTrace);

                throw;
            }

        }
        /// <summary>
        /// Returns the shared table itself, not a copy, for 128, 192 or 256; any other block size
        /// logs and throws ERR_PARA.
        /// </summary>
        private byte[] GetIV(int Blocklength)
        {
            byte[] clearVector;

            try
            {
                switch (Blocklength)
                {
                    case 128:
                        clearVector = clearVector128;
                        break;

                    case 192:
                        clearVector = clearVector192;
                        break;

                    case 256:
                        clearVector = clearVector256;
                        break;

                    default:
                        m_debugLog.OutputFormattedDebugString("    【ERR_PARA】(Get_DecryptData/Get_EncryptData)    <Illegual Param:Blocklength>");
                        throw new SoapException(SoapException.ErrorCode.ERR_PARA, null);

                }
            }
            catch (Exception ex)
            {
                m_debugLog.OutputFormattedDebugString(ex.StackTrace);

                throw;
            }

            return clearVector;

        }
       
    }
}
