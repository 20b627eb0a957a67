/*
 * Detects the WebView2 runtime and runs the installer bundled beside the assembly, and also
 * provides a general process runner. IsInstalled probes for the runtime by asking for its browser
 * version. RunInstall blocks through ExecSync, while InstallAsync completes a task from the
 * process's Exited event. ExecSync can set environment variables, a working directory and
 * line-by-line output capture, then either waits for the exit code or returns the process id at
 * once.
 */
using Microsoft.Web.WebView2.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Welsano.OneMark.WebView
{
    // check runtime installed
    // install runtime
    // invoke entry
    public class Helper
    {
        internal static string AssemblyDir = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
        public static bool IsInstalled(){
            try
            {
                // The version string itself is ignored; only whether this call throws
                // WebView2RuntimeNotFoundException decides the result.
                CoreWebView2Environment.GetAvailableBrowserVersionString();
                return true;
            }
            catch (WebView2RuntimeNotFoundException)
            {
                return false;
            }
        }

        public static int RunInstall()
        {
            // Blocks until the installer exits and returns its exit code, with no window and no
            // captured output.
            return ExecSync(Path.Combine(AssemblyDir, "webview2.exe"), " /install");
        }

        public static Task<int> InstallAsync(bool silent = false)
        {
            TaskCompletionSource<int> promise = new TaskCompletionSource<int>();
            string args = "/install";
            if (silent)
            {
                // With silent set, the arguments become "/silent /install".
                args = "/silent " + args;
            }

            // The task completes with the installer's exit code once Exited fires. That event is
            // raised only after EnableRaisingEvents is set. Waiting there lets the last error lines
            // reach the log before the process is released.
            var process = Process.Start(new ProcessStartInfo(Path.Combine(AssemblyDir, "webview2.exe"), args) { UseShellExecute = false, RedirectStandardError = true });
            // Each stderr line from the installer is echoed to the console's error stream as it
            // arrives.
            process.ErrorDataReceived += Process_ErrorDataReceived;
            process.BeginErrorReadLine();
            process.Exited += (sender, e) => {
                process.WaitForExit();
                promise.SetResult(process.ExitCode);
                process.Dispose();
            };
            process.EnableRaisingEvents = true;
            return promise.Task;
        }

        private static void Process_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            // At the end of the stream e.Data is null, so only the prefix is written.
            Console.Error.WriteLine("[install-webiew]{0}", e.Data);
        }

        public static int ExecSync(string file, string args, string cwd = null, bool async = false, List<string> output = null, Dictionary<string, string> envs = null)
        {
            ProcessStartInfo info = new ProcessStartInfo();
            info.CreateNoWindow = true;
            info.UseShellExecute = false;
            info.WindowStyle = ProcessWindowStyle.Hidden;
            info.FileName = file;
            info.Arguments = args;

            // Passing a list turns on redirection of both streams; without one, nothing is read.
            var readOutput = output != null;
            if(envs != null)
            {
                foreach (var entry in envs)
                {
                    // Each entry adds to or overrides a variable in the environment the child
                    // inherits.
                    info.EnvironmentVariables[entry.Key] = entry.Value;
                }
            }

            if (readOutput)
            {
                info.RedirectStandardOutput = true;
                info.RedirectStandardError = true;
            }

            if (!string.IsNullOrEmpty(cwd))
            {
                info.WorkingDirectory = cwd;
            }

            using (var process = Process.Start(info))
            {
                if (readOutput)
                {
                    // Lines are appended from a background thread as they arrive, and the end of
                    // the stream adds a final null entry.
                    process.OutputDataReceived += (sender, args2) =>
                    {
                        if (output != null)
                            output.Add(args2.Data);
                    };
                    // Stderr is redirected alongside stdout, but its lines are read and dropped.
                    process.ErrorDataReceived += (sender, args2) =>
                    {
                    };

                    process.BeginOutputReadLine();
                    process.BeginErrorReadLine();
                }

                // In async mode, the process id is returned right away and the Process object is
                // disposed on leaving the using block; the child keeps running.
                if (!async)
                {
                    process.WaitForExit();
                    return process.ExitCode;
                }
                else
                {
                    return process.Id;
                }
            }
        }
    }
}
