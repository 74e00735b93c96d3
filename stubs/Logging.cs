// Stand-in for the product's logging libraries (ManagedLogging, DM2WebLib), which are not in this repository:
// each message, formatted, is written with its level and tag as one line on standard error.
using System;

namespace ManagedLogging
{
    public class EvEventLogger
    {
        public static EvEventLogger Instance { get; } = new EvEventLogger();

        public void DebugLvl(int level, string tag, string format, params object[] args)
        {
            Console.Error.WriteLine("{0} {1}: {2}", level, tag, string.Format(format, args));
        }
    }
}

namespace DM2WebLib
{
    public class EvDebugDM2Wrapper
    {
        public void DebugLvl(string tag, int level, string format, params object[] args)
        {
            ManagedLogging.EvEventLogger.Instance.DebugLvl(level, tag, format, args);
        }
    }
}

namespace DM2WebLib.Utils
{
    public static class LogUtil
    {
        public static EvDebugDM2Wrapper getLogger()
        {
            return new EvDebugDM2Wrapper();
        }
    }
}
