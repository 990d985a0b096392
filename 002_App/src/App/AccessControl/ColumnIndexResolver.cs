/*
 * Runs an external program once per call to get an integer. The constructor fixes the executable
 * and redirects its output. Execute formats the arguments, starts the process and reads all of its
 * output. One reply prefix becomes an exception, another becomes the parsed integer, and anything
 * else returns -1.
 */
using System;
using System.Diagnostics;

namespace App.AccessControl
{
    public class ColumnIndexResolver
	{
		private Process process = null;
		private String argument = null;
		private int option = 0;

		private string argumentFormat = Strings.Messages.cv();

		public ColumnIndexResolver(String argument, int option)
		{
			this.option = option;
			this.argument = argument;

			process = new Process();
			process.StartInfo.UseShellExecute = false;
			process.StartInfo.RedirectStandardOutput = true;
			process.StartInfo.CreateNoWindow = true;
			process.StartInfo.FileName = Strings.Messages.cW();
		}

		public int Execute(int index, string name)
		{
			process.StartInfo.Arguments = string.Format(argumentFormat, index, name, argument, option);
			process.Start();

			// Output is read to the end before WaitForExit, so a full output pipe cannot stall the
			// child process while this thread waits.
			string output = process.StandardOutput.ReadToEnd();
			int result = -1;

			process.WaitForExit();

			if (output.StartsWith(Strings.Messages.cw()))
			{
				throw new Exception(output.Substring(5));
			}
			else if (output.StartsWith(Strings.Messages.cX()))
			{
				string value = output.Substring(15);

				result = int.Parse(value);
			}

			return result;
		}

	}
}
