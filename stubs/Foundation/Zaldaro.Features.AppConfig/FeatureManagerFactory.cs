// Stand-in for Zaldaro.Features.AppConfig.FeatureManagerFactory, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Features.AppConfig
{
    public class FeatureManagerFactory { }
}
