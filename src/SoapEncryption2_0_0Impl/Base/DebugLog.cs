using System;
using System.Diagnostics;

namespace DRADEVIO.OpenApiSDK.Inner.Base
{
    /// <summary>
    /// デバッグログ出力(Debug Log Output)
    /// </summary>
    public class DebugLog
    {
        /// <summary>
        /// 時刻付きでトレース出力する(Writes the message to the trace output, with the time in front)
        /// </summary>
        /// <param name="message">出力文字列 (Message)</param>
        public void OutputFormattedDebugString(string message)
        {
            // Local time to the millisecond, then one space, then the message.
            Trace.WriteLine(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff") + " " + message);
        }
    }
}
