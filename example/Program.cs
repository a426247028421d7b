using System;
using Siemens.Automation.CompatibilityCheck;

namespace CompatibilityCheckExample
{
	/// <summary>
	/// Start check of the installation two levels above this program, as a program in its Bin folder runs it.
	/// </summary>
	public static class Program
	{
		/// <summary>
		/// Prints the reaction, caption and message of the installed products.
		/// </summary>
		/// <returns>1 on <see cref="Reaction.NoStartup">NoStartup</see>; otherwise 0.</returns>
		public static int Main()
		{
			var statement = new CompatibilityStatement();
			Console.WriteLine("Reaction: {0}", statement.Reaction);
			Console.WriteLine("Caption: {0}", statement.DisplayMessageCaption);
			Console.WriteLine("Message: {0}", statement.DisplayMessage);
			return statement.Reaction == Reaction.NoStartup ? 1 : 0;
		}
	}
}
