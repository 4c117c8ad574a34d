// Stand-in for Zaldaro.Jobs.Decryption.UpdaterWrapper, from an assembly that cannot be had here.
// Hands a decryption job's status text (about one search definition) to the given callback.
using System;

namespace Zaldaro.Jobs.Decryption
{
    public class UpdaterWrapper
    {
        private readonly Action<object, string> _update;

        public UpdaterWrapper(Action<object, string> update)
        {
            _update = update ?? throw new ArgumentNullException(nameof(update));
        }

        public void Update(object searchDefinition, string status)
        {
            _update(searchDefinition, status);
        }
    }
}
