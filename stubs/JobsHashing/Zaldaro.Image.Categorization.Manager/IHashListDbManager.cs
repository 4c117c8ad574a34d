// Stand-in for Zaldaro.Image.Categorization.Manager.IHashListDbManager, from an assembly that cannot be had here.
// The hash-list database: its version and upgrade, and the hash sets it holds.
using System;
using System.Collections.Generic;
using Zaldaro.Image.Categorization.Model;

namespace Zaldaro.Image.Categorization.Manager
{
    public interface IHashListDbManager : IDisposable
    {
        HashListDbManagerConfiguration Configuration { get; }

        /// <summary>The schema version this code expects.</summary>
        int CurrentVersion { get; }

        bool DoesDatabaseNeedUpgrade();

        void UpgradeDatabaseToCurrentVersion();

        IReadOnlyList<IHashset> GetHashSets();

        /// <summary>The ids of the hash sets that hold <paramref name="hash"/>.</summary>
        IReadOnlyCollection<Guid> FindHashSetIds(string hash);
    }
}
