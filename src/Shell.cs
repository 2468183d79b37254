using UnityEngine;
using System;
using System.Diagnostics;

[System.Serializable]
public class Shell : MonoBehaviour {
	/// <summary>
	/// Starts the process with no window and all three standard streams redirected; the caller must
	/// read or close them.
	/// </summary>
	public static Process shellp(string filename, string arguments) {
		Process p = new Process();
		p.StartInfo.Arguments = arguments;
		p.StartInfo.CreateNoWindow = true;
		p.StartInfo.UseShellExecute = false;
		p.StartInfo.RedirectStandardOutput = true;
		p.StartInfo.RedirectStandardInput = true;
		p.StartInfo.RedirectStandardError = true;
		p.StartInfo.FileName = filename;
		p.Start();
		return p;
	}
	public static string shell(string filename, string arguments) {
		using Process p = shellp(filename, arguments);
		// Closes the input and drains the errors in the background, then reads all output before
		// waiting; waiting first can block if the child fills a buffer.
		p.StandardInput.Close();
		p.BeginErrorReadLine();
		String results = p.StandardOutput.ReadToEnd();
		p.WaitForExit();
		return results;
	}
	public virtual void Main() {}
}
