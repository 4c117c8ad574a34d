// Stand-in for Zaldaro.Manager.Behaviours.ApplicationBehaviourProvider, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Manager.Behaviours
{
    public class ApplicationBehaviourProvider { }
}
