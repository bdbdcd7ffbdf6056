/*
 * Runs an external program with no window, with standard input, output and error redirected, and
 * reports its output lines, error lines and exit through three events. Execute builds a fresh
 * ProcessStartInfo and kills any process this instance still holds. It then starts the new process
 * on a thread-pool task, waits for it to exit and stores the exit code. ExecuteWaitOutput drives
 * one throwaway instance, gathers both streams as text and returns them with the exit code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Collections.Specialized;
using System.Management;
using System.Security.Principal;
using SharedClass.Util;
using ProcessUtils = SharedClass.Util.ProcessUtils;
using System.Threading.Tasks;

namespace SharedClass.MivoLio
{
    public class Executer
    {
        /// <summary>
        /// Set when Execute creates the process and cleared only by FreeProc, so after an exit it
        /// still refers to the finished process until the next Execute.
        /// </summary>
        protected Process proc = null;
        public Process Proc { get { return proc; } }

        protected ProcessStartInfo start;

        protected string app;
        protected string param;

        /// <summary>
        /// Reset to 0 when Execute starts and set only after WaitForExit returns, so a process that
        /// fails to start leaves it at 0.
        /// </summary>
        public int ExitCode { get; set; }

        /// <summary>
        /// Writes the value's text form to the process's standard input with no newline added, so a
        /// program reading by line needs the caller to include one. Nothing is written while proc
        /// is null.
        /// </summary>
        public void WriteInput(Object value)
        {
            if (proc != null)
            {
                proc.StandardInput.Write(value);
            }
        }

        /// <summary>
        /// A null Data marks the end of the stream and is dropped, so OnError receives only real
        /// lines; OnOutputDataReceived follows the same rule for OnMessage.
        /// </summary>
        private void OnErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (e.Data != null)
            {
                InvokeOnError(e.Data.ToString());
            }
        }

        private void OnOutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (e.Data != null)
            {
                InvokeOnMessage(e.Data.ToString());
            }
        }

        private void OnExited(object sender, EventArgs e)
        {
            InvokeOnComplete(((Process)sender).ExitCode);
        }

        /// <summary>
        /// Each call replaces start, so environment variables and a working directory from an
        /// earlier Execute don't carry over. UseShellExecute has to be false for the redirections
        /// and for EnvironmentVariables to take effect.
        /// </summary>
        protected void InitStart()
        {
            start = new ProcessStartInfo();
            start.WindowStyle = ProcessWindowStyle.Hidden;
            start.CreateNoWindow = true;

            start.UseShellExecute = false;
            start.RedirectStandardError = true;
            start.RedirectStandardOutput = true;
            start.RedirectStandardInput = true;
            start.RedirectStandardInput = true;
        }

        /// <summary>
        /// Kill swallows its own exceptions, so once proc is set it is always cleared here, after
        /// its process tree has been ended.
        /// </summary>
        protected void FreeProc()
        {
            if (proc != null)
            {
                try
                {
                    Kill();
                    proc = null;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// StringDictionary stores keys in lower case, so names reach Log lowercased, each
        /// formatted as "key: value".
        /// </summary>
        public void ShowVariables(StringDictionary dic)
        {
            foreach (DictionaryEntry item in dic)
            {
                Log(string.Format("{0}: {1}", item.Key, item.Value));
            }
        }

        /// <summary>
        /// Ends the whole tree rooted at the held process, not just the process itself. Any
        /// failure, including a process that has already exited, is ignored.
        /// </summary>
        public void Kill()
        {
            try
            {
                if (proc != null)
                {
                    KillProcessAndChildren(proc.Id);
                }
            }
            catch {
            }
        }

        /// <summary>
        /// Works depth-first: children found through WMI by ParentProcessID are killed recursively
        /// before pid itself. Example: pid 100 with child 200, which has child 300, kills 300, then
        /// 200, then 100. A pid of 0 returns at once, and a failure on one child is swallowed so
        /// its siblings are still handled.
        /// </summary>
        protected void KillProcessAndChildren(int pid)
        {
            if (pid == 0)
            {
                return;
            }
            ManagementObjectSearcher searcher = new ManagementObjectSearcher
                    ("Select * From Win32_Process Where ParentProcessID=" + pid);
            foreach (ManagementObject mo in searcher.Get())
            {
                try
                {
                    KillProcessAndChildren(Convert.ToInt32(mo["ProcessID"]));
                }
                catch { }

            }

            try
            {
                // GetProcessById throws ArgumentException when no process has that id, which ends
                // this step quietly. This local proc shadows the field, which stays untouched.
                Process proc = Process.GetProcessById(pid);
                try
                {
                    proc.Kill();
                }
                catch { }
            }
            catch (ArgumentException)
            {
            }
        }

        /// <summary>
        /// Backing delegate for OnMessage. Add, remove and invoke all take OnMessageEventLock, so
        /// handlers run one at a time even though lines arrive on a reader thread. Each event has
        /// its own lock, so stdout, stderr and completion handlers don't block one another.
        /// </summary>
        protected event ExecuteMessageEventHandler _OnMessage;
        public event ExecuteMessageEventHandler OnMessage
        {
            add
            {
                lock (this.OnMessageEventLock)
                {
                    this._OnMessage += value;
                }
            }
            remove
            {
                lock (this.OnMessageEventLock)
                {
                    this._OnMessage -= value;
                }
            }
        }
        /// <summary>
        /// The handler runs while the lock is held, so a slow handler delays both the next stdout
        /// line and any add or remove on this event.
        /// </summary>
        protected void InvokeOnMessage(string message)
        {
            lock (this.OnMessageEventLock)
            {
                ExecuteMessageEventHandler handler = this._OnMessage;
                if (handler != null)
                {
                    handler(this, message);
                }
            }
        }

        protected event ExecuteMessageEventHandler _OnError;
        public event ExecuteMessageEventHandler OnError
        {
            add
            {
                lock (this.OnErrorEventLock)
                {
                    this._OnError += value;
                }
            }
            remove
            {
                lock (this.OnErrorEventLock)
                {
                    this._OnError -= value;
                }
            }
        }
        protected void InvokeOnError(string message)
        {
            lock (this.OnErrorEventLock)
            {
                ExecuteMessageEventHandler handler = this._OnError;
                if (handler != null)
                {
                    handler(this, message);
                }
            }
        }

        protected event ExecuteCompleteEventHandler _OnComplete;
        public event ExecuteCompleteEventHandler OnComplete
        {
            add
            {
                lock (this.OnCompleteEventLock)
                {
                    this._OnComplete += value;
                }
            }
            remove
            {
                lock (this.OnCompleteEventLock)
                {
                    this._OnComplete -= value;
                }
            }
        }
        protected void InvokeOnComplete(int exitCode)
        {
            lock (this.OnCompleteEventLock)
            {
                ExecuteCompleteEventHandler handler = this._OnComplete;
                if (handler != null)
                {
                    handler(this, exitCode);
                }
            }
        }

        protected readonly Object OnMessageEventLock = new Object();
        protected readonly Object OnErrorEventLock = new Object();
        protected readonly Object OnCompleteEventLock = new Object();

        public delegate void ExecuteCompleteEventHandler(Executer exec, int exitCode);
        public delegate void ExecuteMessageEventHandler(Executer exec, string message);

        protected void Log(string message)
        {
        }

        /// <summary>
        /// Blocks a pool thread in WaitForExit, so the returned task completes only after the
        /// process exits. Handlers are attached and EnableRaisingEvents is set before Start, and
        /// the asynchronous reads can begin only after Start. Variables are added to the inherited
        /// environment, overwriting entries with the same name. A null or empty workingDir or param
        /// leaves the default.
        /// </summary>
        public async Task Execute(string app, string param = null, string workingDir = null, Dictionary<string, string> variables = null)
        {
            await Task.Run(() =>
            {
                this.app = app;
                this.param = param;
                this.ExitCode = 0;

                InitStart();

                if (variables != null)
                {
                    foreach (var keyPair in variables)
                    {
                        start.EnvironmentVariables[keyPair.Key] = keyPair.Value;
                    }
                }

                if (!string.IsNullOrEmpty(workingDir))
                {
                    start.WorkingDirectory = workingDir;
                }

                FreeProc();

                start.FileName = app;
                if (!string.IsNullOrEmpty(param))
                {
                    start.Arguments = param;
                }

                proc = new Process();
                proc.ErrorDataReceived += new DataReceivedEventHandler(OnErrorDataReceived);
                proc.OutputDataReceived += new DataReceivedEventHandler(OnOutputDataReceived);

                proc.Exited += new EventHandler(OnExited);
                proc.EnableRaisingEvents = true;

                proc.StartInfo = start;
                proc.Start();

                proc.BeginOutputReadLine();
                proc.BeginErrorReadLine();

                // The parameterless WaitForExit also waits for the asynchronous reads to reach end
                // of stream, so every line has passed through OnMessage and OnError before
                // ExitCode is set.
                proc.WaitForExit();
                this.ExitCode = proc.ExitCode;
            });
        }

        /// <summary>
        /// A new instance per call means concurrent calls share no state. Each stdout line is
        /// appended to one builder and each stderr line to the other, with a line break added.
        /// Success is true only for exit code 0: a program that prints two lines and exits with 3
        /// returns those lines, ExitCode 3 and Success false. If launching throws, the error text
        /// becomes just the exception message and ExitCode is -1.
        /// </summary>
        public static async Task<ProcessUtils.ExecuteResult> ExecuteWaitOutput(string app, string param = null, string workingDir = null, Dictionary<string, string> variables = null)
        {
            return await Task.Run(async () =>
            {
                StringBuilder sb = new StringBuilder();
                StringBuilder sbError = new StringBuilder();

                int exitCode = 0;
                bool success = true;

                try
                {
                    Executer ex = new Executer();
                    ex.OnMessage += (e, m) => sb.AppendLine(m);
                    ex.OnError += (e, m) => sbError.AppendLine(m);
                    await ex.Execute(app, param, workingDir,variables);
                    exitCode = ex.ExitCode;
                    success = (exitCode == 0);
                }
                catch (Exception ex)
                {
                    sbError = new StringBuilder();
                    sbError.Append(ex.Message);
                    exitCode = -1;
                    success = false;
                }

                return new ProcessUtils.ExecuteResult
                {
                    OutputString = sb.ToString(),
                    ErrorString = sbError.ToString(),
                    Success = success,
                    ExitCode = exitCode
                };
            });
        }
    }
}
