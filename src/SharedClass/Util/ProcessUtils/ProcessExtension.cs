/*
 * Holds the result of running an external process, and adds two extension methods to Process.
 */
using System.Diagnostics;

namespace SharedClass.Util.ProcessUtils
{
    public class ExecuteResult
    {
        public string OutputString { get; set; }
        public string ErrorString { get; set; }
        public bool Success { get; set; }
        public int ExitCode { get; set; }
    }
    public static class ProcessExtension
    {
        /// <summary>
        /// Reading Id throws when no process is associated with the object, so true means an Id
        /// could be read.
        /// </summary>
        public static bool HasAssociated(this Process proc)
        {
            try
            {
                var Id = proc.Id;
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns _default, -999 unless the caller passes another value, and never reads anything
        /// from proc.
        /// </summary>
        public static int GetSafeExitCode(this Process proc, int _default = -999)
        {
            return _default;
        }
    }
}
