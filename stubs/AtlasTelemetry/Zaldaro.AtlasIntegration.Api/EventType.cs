// Stand-in for Zaldaro.AtlasIntegration.Api.EventType, from an assembly that cannot be had here.
using System;

namespace Zaldaro.AtlasIntegration.Api
{
    public enum EventType
    {
        ProcessingEvent,
        ErrorEvent
    }
}
