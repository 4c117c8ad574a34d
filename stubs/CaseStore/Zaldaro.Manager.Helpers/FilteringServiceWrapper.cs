// Stand-in for Zaldaro.Manager.Helpers.FilteringServiceWrapper, from an assembly that cannot be had here.
// The hit-filtering service of a case database; it only carries the case database it filters.
using System;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Interfaces;

namespace Zaldaro.Manager.Helpers
{
    public class FilteringServiceWrapper
    {
        public FilteringServiceWrapper(ITypeIdFactory typeIdFactory, string databasePath)
        {
            TypeIdFactory = typeIdFactory ?? throw new ArgumentNullException(nameof(typeIdFactory));
            DatabasePath = databasePath;
        }

        public ITypeIdFactory TypeIdFactory { get; }

        public string DatabasePath { get; }
    }
}
