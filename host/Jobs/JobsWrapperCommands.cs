using System.Collections.Generic;

namespace Zaldaro.Engine.Host.Jobs
{
    public sealed partial class JobsCommands
    {
        private void AddWrapperCommands(IDictionary<string, Command> table)
        {
        }
    }
}
