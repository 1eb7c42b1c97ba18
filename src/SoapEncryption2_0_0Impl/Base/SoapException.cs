using System;

namespace DRADEVIO.OpenApiSDK.Inner.Base
{
    /// <summary>
    /// SDK例外(SDK Exception)
    /// </summary>
    public class SoapException : Exception
    {
        /// <summary>
        /// エラーコード(Error Code)
        /// </summary>
        public enum ErrorCode
        {
            ERR_PARA,
            /// <summary>
            /// The tests expect this code for DES or 3DES ciphertext that cannot be decrypted.
            /// </summary>
            ERR_NOMEMORY
        }

        /// <summary>
        /// 発生したエラーコード(Error Code thrown)
        /// </summary>
        public ErrorCode Code { get; }

        /// <summary>
        /// The message is the code's name. innerException may be null, as Execute passes.
        /// </summary>
        public SoapException(ErrorCode code, Exception innerException)
            : base(code.ToString(), innerException)
        {
            Code = code;
        }
    }
}
