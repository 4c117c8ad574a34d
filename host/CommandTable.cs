using System.Collections.Generic;

namespace Zaldaro.Engine.Host
{
    /// <summary>
    /// Every command of every group, by name.
    /// </summary>
    public sealed class CommandTable
    {
        public CommandTable(IEnumerable<ICommandGroup> groups)
        {
            foreach (ICommandGroup group in groups)
            {
                // Groups write into the same table, so a later group that uses an existing name
                // replaces that command.
                group.AddCommands(Commands);
            }
        }

        /// <summary>
        /// Sorted so the commands come out by name.
        /// </summary>
        public IDictionary<string, Command> Commands { get; } = new SortedDictionary<string, Command>();
    }
}
