/*
 * Sends error messages to a native reporting library, and the whole program shares one instance
 * that the Instance property creates on first use. The Instance getter uses double-checked locking
 * on syncRoot. DisplayError uses a separate lock, logSync, so only one thread at a time calls into
 * the library, and it waits at most TimeoutMaxWait milliseconds for that lock.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace Welretix.Classes
{
    class ExceptionHandlerSingleton
    {
        [DllImport("qsRptErr.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int ReportErrorA(string filename);
        [DllImport("qsRptErr.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern void DoReportA(string ErrorReport);
        [DllImport("qsRptErr.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern void DoReportW([MarshalAs(UnmanagedType.BStr)] string ErrorReport);

        [DllImport("qsRptErrAnsi.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern void DoReport(string ErrorReport);

        /// <summary>
        /// Milliseconds DisplayError waits for logSync; if another thread holds the lock longer,
        /// the message is dropped rather than blocking the caller.
        /// </summary>
        private const int TimeoutMaxWait = 50;
        /// <summary>
        /// volatile so that the unlocked first null check reads the current value written by
        /// another thread.
        /// </summary>
        private static volatile ExceptionHandlerSingleton instance;
        private static object syncRoot = new Object();
        private static object logSync = new Object();

        private ExceptionHandlerSingleton()
        {

        }

        public static ExceptionHandlerSingleton Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        // Checked again inside the lock because another thread may have created
                        // the instance while this one waited at lock.
                        if (instance == null)
                            instance = new ExceptionHandlerSingleton();
                    }
                }

                return instance;
            }
        }

        public void DisplayError(string msg)
        {
            if (Monitor.TryEnter(logSync, TimeoutMaxWait))
            {
                try
                {
                    DoReportA(msg);
                }
                finally
                {
                    Monitor.Exit(logSync);
                }
            }
            else
            {
                //We will just NOT log time out issues here
            }
        }
    }
}
