/*
 * Encrypt command input: the key and the plaintext, their byte lengths, and a block length in
 * bits.
 */
namespace DRADEVIO.OpenApiSDK
{
    /// <summary>
    /// 暗号化情報用IN引き数(Encrypting Data In)
    /// </summary>
    public class cEncryptIPData
    {
        public int Keylength;
        public byte[] Key;
        public int Blocklength;
        public int Srclength;
        public byte[] Source;
    }
}
