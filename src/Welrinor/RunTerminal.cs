/*
 * Runs a shell command through "sh" with the given arguments. It captures standard output and logs
 * it through Unity's console. The call blocks the calling thread until the process exits.
 */
using UnityEngine;
using Welrinor;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

namespace Welrinor {
	public class RunTerminal : WelrinorSingleton<RunTerminal> {

		public void RunShell(string pathWithArgs) {
			ProcessStartInfo processInfo = new ProcessStartInfo();
			processInfo.WindowStyle = ProcessWindowStyle.Normal;
			processInfo.UseShellExecute = false;
			processInfo.FileName = "sh";
			processInfo.Arguments = pathWithArgs;
			processInfo.RedirectStandardOutput = true;

			Debug.Log("Executing shell script: " + pathWithArgs);

			using (Process process = Process.Start(processInfo)) {
				// Reading all output before WaitForExit keeps the child from stalling on a full output
				// pipe.
				Debug.Log(process.StandardOutput.ReadToEnd());
				process.WaitForExit();
				Debug.Log(process.StandardOutput.ReadToEnd());
			}

			Debug.Log("Finished shell script: " + pathWithArgs);
		}
	}
}
