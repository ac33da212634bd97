/*
 * Gets the environment from Instance(), logs a start line, then prints registration state and
 * background colour.
 */
using System;

namespace SudokuPRO
{
	internal class Program
	{
		static void Main()
		{
			LocalEnvironment env = LocalEnvironment.Instance();
			env.WriteToLog("Example started");
			Console.WriteLine("Registered: " + env.IsRegistered);
			Console.WriteLine("Background colour: " + env.GetBGColor().ToString("x8"));
		}
	}
}
