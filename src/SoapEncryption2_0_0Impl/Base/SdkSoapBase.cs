using System;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace DRADEVIO.OpenApiSDK.Inner.Base
{
    /// <summary>
    /// SOAPコマンド処理の基底クラス(Base of the SOAP command handlers)
    /// </summary>
    public class SdkSoapBase
    {
        protected DebugLog m_debugLog = new DebugLog();

        /// <summary>
        /// コマンド実行 (Calls this object's handler named cmd)
        /// </summary>
        /// <param name="cmd">コマンド名 (Command Name) 例: Get_EncryptData_AES</param>
        /// <param name="objIn">[IN] 引き数 (In Data)</param>
        /// <param name="objOut">[OUT] 戻り値 (Out Data)</param>
        /// <returns>処理結果 (Result)</returns>
        public int Execute(string cmd, object[] objIn, object[] objOut)
        {
            // Only non-public instance methods of the runtime type with the exact (string,
            // object[], object[]) signature are found. Any other name or signature is an unknown
            // command and becomes ERR_PARA.
            MethodInfo handler = GetType().GetMethod(cmd, BindingFlags.Instance | BindingFlags.NonPublic,
                                                     null, new Type[] { typeof(string), typeof(object[]), typeof(object[]) }, null);
            if (handler == null)
            {
                m_debugLog.OutputFormattedDebugString("    【ERR_PARA】(Execute)    <Unknown cmd:" + cmd + ">");

                throw new SoapException(SoapException.ErrorCode.ERR_PARA, null);
            }

            try
            {
                // The handler also receives the command name, and its int return becomes Execute's
                // result.
                return (int)handler.Invoke(this, new object[] { cmd, objIn, objOut });
            }
            catch (TargetInvocationException ex)
            {
                // Rethrows the handler's own exception with its original stack trace, so callers
                // catch SoapException rather than TargetInvocationException.
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();

                // Never reached, because Throw does not return; it only lets the block end in a
                // throw.
                throw;
            }
        }

        /// <summary>
        /// 外部構造体の名前空間 (Namespace of the outer data classes)
        /// </summary>
        protected string GetOuterStructNameSpace()
        {
            return "DRADEVIO.OpenApiSDK";
        }

        /// <summary>
        /// 名前空間、型名、変数名を元に、メンバ変数の値を取得する (Reads a member of parentObj by its names)
        /// </summary>
        /// <param name="rootAsm">該当のアセンブリ</param>
        /// <param name="nameSpace">名前空間</param>
        /// <param name="mem">構造体名.メンバ変数名</param>
        /// <param name="parentObj">変数を含んでいる親オブジェクト</param>
        /// <param name="outValue">[OUT] 取得した値</param>
        /// <returns>true = 取得成功 (found)</returns>
        protected bool GetObjectValue(Assembly rootAsm, string nameSpace, string mem, object parentObj, ref object outValue)
        {
            // mem must be "Type.Member", e.g. "cEncryptIPData.Key"; without a dot, names[1]
            // throws.
            string[] names = mem.Split('.');

            Type structType = rootAsm.GetType(nameSpace + "." + names[0]);
            // Fails when the type is missing from rootAsm or parentObj is not an instance of it.
            if (structType == null || !structType.IsInstanceOfType(parentObj))
            {
                return false;
            }

            // Only public fields are found.
            FieldInfo field = structType.GetField(names[1]);
            if (field == null)
            {
                return false;
            }

            outValue = field.GetValue(parentObj);

            // A field that exists but holds null also yields false.
            return outValue != null;
        }
    }
}
