using System;

namespace PSTWriter
{
    public static class UtilityCommon
    {
        /// <summary>
        /// Runs a full garbage collection and waits for the finalizers.
        /// </summary>
        public static void InvokeGC()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
}
