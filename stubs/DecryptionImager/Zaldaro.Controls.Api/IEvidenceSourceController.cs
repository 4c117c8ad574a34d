// Stand-in for Zaldaro.Controls.Api.IEvidenceSourceController, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Controls.Api
{
    public interface IEvidenceSourceController { }
}
