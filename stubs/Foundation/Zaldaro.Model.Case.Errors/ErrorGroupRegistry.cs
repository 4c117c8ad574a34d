// Stand-in for Zaldaro.Model.Case.Errors.ErrorGroupRegistry, from an assembly that cannot be had here.
// The known error groups, each with a fixed identifier.
using System;

namespace Zaldaro.Model.Case.Errors
{
    public static class ErrorGroupRegistry
    {
        public static readonly ErrorGroup CaseWriterFailure =
            new ErrorGroup(new Guid("3d6c1f0e-8a52-4b7e-9c41-2f0a6b5e7d01"), "Case writing failure");

        public static readonly ErrorGroup MissingData =
            new ErrorGroup(new Guid("3d6c1f0e-8a52-4b7e-9c41-2f0a6b5e7d02"), "Missing data");
    }
}
