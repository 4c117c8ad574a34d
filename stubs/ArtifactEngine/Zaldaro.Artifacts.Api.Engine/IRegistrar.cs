// Stand-in for Zaldaro.Artifacts.Api.Engine.IRegistrar, from an assembly that cannot be had here.
// Where hunters register what they want to be run on.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Zaldaro.Artifacts.Api.Hunters;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Engine.Artifacts.Searching;

namespace Zaldaro.Artifacts.Api.Engine
{
    public interface IRegistrar
    {
        IReadOnlyCollection<ICarvedHunter> GeneralCarvers { get; }

        IReadOnlyCollection<IHunter> PathHunters { get; }

        IReadOnlyCollection<IArtifact> Artifacts { get; }

        IReadOnlyCollection<IHunter> GlobalHunters { get; }

        IReadOnlyCollection<IHunter> ScanHunters { get; }

        IReadOnlyDictionary<SearchDefinitionRegistrationTypes, IReadOnlyCollection<IHunter>> SearchDefinitionHunters { get; }

        IRegistrar RegisterGlobal(IHunter hunter);

        IRegistrar RegisterCarver(ICarvedHunter hunter);

        IRegistrar RegisterFilename(IHunter hunter, string filename);

        IRegistrar RegisterFileExtension(IHunter hunter, string extension);

        IRegistrar RegisterFileRegex(IHunter artifact, Regex regex);

        IRegistrar RegisterPredicate(IHunter hunter, Predicate<string> predicate);

        IRegistrar RegisterPathHunter(IHunter hunter);

        IRegistrar Register(IArtifact artifact, Platform platform);

        IRegistrar RegisterScan(IHunter hunter);

        IRegistrar RegisterSearchDefinition(IHunter hunter, SearchDefinitionRegistrationTypes registrationTypes);

        IRegistrar RegisterPriority<THighPriority, TLowPriority>()
            where THighPriority : IHunter
            where TLowPriority : IHunter;

        IRegistrar RegisterRunOnGlobalsOnly(IHunter hunter);

        IRegistrar RegisterIgnoredByGlobalsOnly(IHunter hunter);

        IEnumerable<IHunter> FindHunters(string path);

        bool IsHighPriority(IHunter hunter);
    }
}
