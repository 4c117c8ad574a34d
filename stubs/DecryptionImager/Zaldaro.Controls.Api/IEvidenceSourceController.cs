// Stand-in for Zaldaro.Controls.Api.IEvidenceSourceController, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;

namespace Zaldaro.Controls.Api
{
    /// <summary>
    /// Acquires the evidence it controls into the acquire folder.
    /// </summary>
    public interface IEvidenceSourceController
    {
        IEnumerable<IEvidenceAcquireResult> Acquire(string acquirePath, string casePath, string tempPath);
    }
}
