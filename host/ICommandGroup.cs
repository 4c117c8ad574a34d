using System.Collections.Generic;

namespace Zaldaro.Engine.Host
{
    /// <summary>
    /// A group of host commands, one per job or group of jobs. Every group the container knows is offered.
    /// </summary>
    public interface ICommandGroup
    {
        void AddCommands(IDictionary<string, Command> table);
    }
}
