using System;
using System.Diagnostics;
using MvvmCross.Platform.Platform;

namespace AmbrosiaCharacterSheets.Droid
{
    /// <summary>
    /// Writes MvvmCross trace lines, with their level and tag, to the debug output.
    /// </summary>
    public class DebugTrace : IMvxTrace
    {
        public void Trace(MvxTraceLevel level, string tag, Func<string> message)
        {
            Trace(level, tag, message());
        }

        public void Trace(MvxTraceLevel level, string tag, string message)
        {
            Debug.WriteLine(tag + ":" + level + ":" + message);
        }

        public void Trace(MvxTraceLevel level, string tag, string message, params object[] args)
        {
            Trace(level, tag, string.Format(message, args));
        }
    }
}
