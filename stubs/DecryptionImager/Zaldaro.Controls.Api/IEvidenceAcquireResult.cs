// Stand-in for Zaldaro.Controls.Api.IEvidenceAcquireResult, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Controls.Api
{
    public interface IEvidenceAcquireResult { }
}
