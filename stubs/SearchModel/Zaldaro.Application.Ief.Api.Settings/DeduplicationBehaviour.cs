// Stand-in for Zaldaro.Application.Ief.Api.Settings.DeduplicationBehaviour, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Application.Ief.Api.Settings
{
    public enum DeduplicationBehaviour { }
}
