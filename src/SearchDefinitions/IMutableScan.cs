/*
 * Declares a mutable scan that re-declares IScan members with new. It adds setters to ScanId,
 * ProductConfigId, Start and Name, leaves the rest read-only, and adds IEquatable<IScan>.
 */
using System;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;

namespace Zaldaro.Engine.Common.SearchDefinitions
{
    public interface IMutableScan : IScan, IEquatable<IScan>
    {
        new ScanTypeId ScanId { get; set; }
        new Guid CaseInfoId { get; }
        new Guid ProductConfigId { get; set; }
        new DateTime Start { get; set; }
        new DateTime? End { get; }
        new ScanStatus Status { get; }
        new string Name { get; set; }
        new Guid ScannedBy { get; }
    }
}
