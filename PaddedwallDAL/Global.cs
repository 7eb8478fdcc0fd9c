using System;
using System.Diagnostics;

namespace PaddedwallDAL
{
    public static class Global
    {
        /// <summary>
        /// Set by a console program, so that WriteLine reaches the console and not the debug output.
        /// </summary>
        public static bool IsConsoleApp { get; set; }

        /// <summary>
        /// Writes the line to the console when IsConsoleApp is set, otherwise to the debug output.
        /// </summary>
        public static void WriteLine(string text)
        {
            if (IsConsoleApp)
                Console.WriteLine(text);
            else
                Debug.WriteLine(text);
        }
    }
}
