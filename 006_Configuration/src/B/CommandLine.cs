using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace B
{
    /// <summary>
    /// Reads the tool's command line: an argument starting with '-' names an option (the name is
    /// the text after the '-'), and the arguments that follow it, up to the next option, are its
    /// values. Values given before the first option belong to the command name. (Program calls
    /// it B.Bo.)
    /// </summary>
    public static class CommandLine
    {
        /// <summary>
        /// Throws CommandLineException, with the argument as its message, for an option without a
        /// name ("-") and for an option given twice.
        /// </summary>
        public static IDictionary<string, StringCollection> Parse(string[] args, string commandName)
        {
            Dictionary<string, StringCollection> options = new Dictionary<string, StringCollection>();
            StringCollection values = new StringCollection();
            options.Add(commandName, values);
            foreach (string argument in args)
            {
                if (argument.StartsWith("-", StringComparison.Ordinal))
                {
                    string name = argument.Substring(1);
                    if (name.Length == 0 || options.ContainsKey(name))
                    {
                        throw new CommandLineException(argument);
                    }
                    values = new StringCollection();
                    options.Add(name, values);
                }
                else
                {
                    values.Add(argument);
                }
            }
            return options;
        }
    }

    /// <summary>
    /// A command line that cannot be read; Program prints its message and the usage. (Program
    /// calls it B.BO.)
    /// </summary>
    public class CommandLineException : Exception
    {
        public CommandLineException(string message)
            : base(message)
        {
        }
    }
}
