/*
 * Decrypt command input: the key and the ciphertext, their byte lengths, and a block length in
 * bits.
 */
namespace DRADEVIO.OpenApiSDK
{
    /// <summary>
    /// 解読情報用IN引き数(Decrypting Data In)
    /// </summary>
    public class cDecryptIPData
    {
        public int Keylength;
        public byte[] Key;
        public int Blocklength;
        public int Dstlength;
        public byte[] Destination;
    }
}
