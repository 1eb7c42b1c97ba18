/*
 * KMENC.dll の代替 (stand-in for the native KMENC.dll, which cannot be had here)
 *
 * SoapEncryption の DesEncrypt / DesDecrypt が呼ぶ KMDesEncrypt と KMDesDecrypt だけを持つ。
 * (Holds only the two functions that DesEncrypt / DesDecrypt call.)
 * DES (ECB) は OpenSSL の libcrypto で行い、8バイト単位に PKCS#5 でパディングする。
 * (DES in ECB mode through OpenSSL's libcrypto, padded to whole 8-byte blocks with PKCS#5.)
 * Built by make into libKMENC.so, which Mono finds for DllImport("KMENC.dll").
 */
#define OPENSSL_SUPPRESS_DEPRECATED
#include <string.h>
#include <openssl/des.h>

/* 8バイト単位でDES変換する (DES on whole 8-byte blocks, in place) */
static void DesBlocks(unsigned char *key, unsigned char *data, int length, int enc)
{
    DES_cblock keyBlock;
    DES_key_schedule schedule;
    int i;

    memcpy(keyBlock, key, 8);
    DES_set_key_unchecked(&keyBlock, &schedule);
    for (i = 0; i < length; i += 8)
    {
        DES_ecb_encrypt((const_DES_cblock *)(data + i), (DES_cblock *)(data + i), &schedule, enc);
    }
}

/*
 * DES暗号化 (DES Encryption)
 * *pSize: [IN] バッファサイズ (buffer size) / [OUT] 暗号データ長、不足時は必要サイズ
 * (ciphertext length, or the size needed when the buffer is too small)
 */
int KMDesEncrypt(unsigned char *key, unsigned char *data, int datalength, int *pSize)
{
    int size = (datalength / 8 + 1) * 8;
    int pad = size - datalength;

    if (*pSize < size)
    {
        *pSize = size;
        return 0;
    }

    memset(data + datalength, pad, pad);
    DesBlocks(key, data, size, DES_ENCRYPT);
    *pSize = size;
    return 1;
}

/*
 * DES復号化 (DES Decryption)
 * *pDatalength: [IN] 暗号データ長 (ciphertext length) / [OUT] 復号データ長 (plain length)
 */
int KMDesDecrypt(unsigned char *key, unsigned char *data, int *pDatalength)
{
    int length = *pDatalength;
    int pad;
    int i;

    if (length <= 0 || length % 8 != 0)
    {
        return 0;
    }

    DesBlocks(key, data, length, DES_DECRYPT);

    pad = data[length - 1];
    if (pad < 1 || pad > 8)
    {
        return 0;
    }
    for (i = length - pad; i < length; i++)
    {
        if (data[i] != pad)
        {
            return 0;
        }
    }

    *pDatalength = length - pad;
    return 1;
}
