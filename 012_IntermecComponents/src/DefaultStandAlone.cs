using System;

namespace Intermec.Components
{
    /// <summary>
    /// Class containing default stand alone implementation
    /// </summary>
    public class DefaultStandAlone : IStandAlone, IDisposable
    {
        #region Fields

        private System.Diagnostics.Process p;

        /// <summary>
        /// Returned as the result when a timed wait expires. The value is the same as the Win32
        /// wait-timeout code, so a program that really exits with 258 cannot be told apart from a
        /// timeout.
        /// </summary>
        private const int WAIT_TIMEOUT = 258;
        /// <summary>
        /// Returned when this instance already has a live process. No second copy is started.
        /// </summary>
        private const int ERROR_SERVICE_ALREADY_RUNNING = 1056;

        private string exePath = string.Empty;

        #endregion
        
        #region Constructors

        /// <summary>
        /// A constructor which takes the location of
        /// the executable
        /// </summary>
        /// <param name="path"></param>
        public DefaultStandAlone(string path)
        {
            this.exePath = path;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Method used to run the specified exe and wait for 
        /// the result
        /// </summary>
        /// <param name="args">The command line args</param>
        /// <param name="async">Whether to run synchronously or asynchronously</param>
        /// <param name="maxWaitTime">The maximum wait time in milliseconds</param>
        /// <returns>The result of the process</returns>
        private int Run(string[] args, bool async, int maxWaitTime)
        {
            int result = -1;
            string argsString = string.Empty;

            // Don't start it if it's running
            if (!this.Running)
            {
                this.p = new System.Diagnostics.Process();
                p.StartInfo.FileName = this.exePath;

                if (args != null)
                {
                    for (int i = 0; i < args.Length; i++)
                    {
                        // Each argument is quoted, and embedded quotes get a backslash, e.g. a"b
                        // becomes "a\"b".
                        argsString += "\"" + EscapeArgument(args[i]) + "\" ";
                    }
                    p.StartInfo.Arguments = argsString;
                }

                // The Exited event is raised only when Process.EnableRaisingEvents is set, which
                // this code does here.
                p.EnableRaisingEvents = true;
                p.Exited += new EventHandler(p_Exited);
                p.Start();


                // In async mode the result stays -1; the exit code is never collected.
                if (!async)
                {
                    // A timeout of zero or less means wait with no limit.
                    if (maxWaitTime > 0)
                    {
                        // Wait only a certain amount of time
                        if (p.WaitForExit(maxWaitTime))
                        {
                            result = p.ExitCode;
                        }
                        else
                        {
                            result = WAIT_TIMEOUT;
                        }
                    }
                    else
                    {
                        // Wait until we know the result
                        p.WaitForExit();
                        result = p.ExitCode;
                    }
                }
            }
            else
            {
                result = ERROR_SERVICE_ALREADY_RUNNING;
            }

            return result;
        }

        private static string EscapeArgument(string arg)
        {
            if (arg == null)
            {
                return arg;
            }

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            int backslashes = 0;
            foreach (char c in arg)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }

                // Backslashes before a quote are doubled, and the quote gets one more.
                sb.Append('\\', c == '"' ? backslashes * 2 + 1 : backslashes);
                backslashes = 0;
                sb.Append(c);
            }

            // Trailing backslashes are doubled so the closing quote is not escaped.
            sb.Append('\\', backslashes * 2);
            return sb.ToString();
        }

        void p_Exited(object sender, EventArgs e)
        {
            if (p != null)
            {
                // A new delegate is created here, but delegate removal matches by method and
                // target, so this still detaches the handler added in Run.
                p.Exited -= new EventHandler(p_Exited);
            }

            if (Exited != null)
            {
                Exited.Invoke(sender, e);
            }
        }

        #endregion

        #region IStandAlone Members

        /// <summary>
        /// Used to start the program synchronously.  This
        /// method will block until the program returns.
        /// </summary>
        /// <param name="args">Params for the program</param>
        /// <returns>Result of the program or exception</returns>
        public int RunSynchronously(string[] args)
        {
            return this.Run(args, false, -1);
        }

        /// <summary>
        /// Used to start the program synchronously.  This
        /// method will block until the program returns or
        /// the timeout has elapsed.
        /// </summary>
        /// <param name="args">Params for the program</param>
        /// <param name="timeout">Waits for a maximum of the specified
        /// timeout before returning to the caller.</param>
        /// <returns>Result of the program or exception</returns>
        public int RunSynchronously(string[] args, int timeout)
        {
            return this.Run(args, false, timeout);
        }

        /// <summary>
        /// This method can be used to start the program,
        /// but will guarantee that the program will be 
        /// started while being able to continue with
        /// execution without waiting for the program to
        /// exit.
        /// </summary>
        /// <param name="args">Params for the program</param>
        public void RunAsynchronously(string[] args)
        {
            this.Run(args, true, -1);
        }

        /// <summary>
        /// Kills the process.
        /// </summary>
        public void Kill()
        {
            if (this.Running)
            {
                this.p.Kill();
            }
        }

        /// <summary>
        /// True if the exe is running, else false.
        /// </summary>
        public bool Running
        {
            get 
            {
                // A process that has exited is not Running, which lets Run start it again.
                return (p != null && !p.HasExited);
            }
        } 

        /// <summary>
        /// Not Implemented. Always returns false; setting it has no effect.
        /// </summary>
        public bool Hosted
        {
            get 
            {
                return false; 
            }        	
            set 
            {
                // Do nothing
            }
        }

        /// <summary>
        /// The ID of the process
        /// </summary>
        public int ID
        {
            get 
            { 
                if (this.p != null)
                {
                    return this.p.Id;
                }
                return 0;
            }
        }

        /// <summary>
        /// Occurs when the exe has exited.  This event can be used so that
        /// the caller does not have to block when calling RunAsynchronously.
        /// </summary>
        public event EventHandler Exited;

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Implement IDisposable
        /// </summary>
        public void Dispose()
        {
            if (this.p != null)
            {
                // The process is killed before Process is disposed, because disposing it stops
                // exit tracking for a process that is still running.
                this.Kill();
				
				// Disposing Process will delete the thread used to keep track of when the process exits,
				// which will cause Exited event not to work if the process is still running.
                this.p.Dispose();
                this.p = null;
            }
        }

        #endregion
    }
}
