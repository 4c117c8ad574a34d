// Stand-in for Zaldaro.Utilities.Events.SimpleEventArgs, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Utilities.Events
{
    public class SimpleEventArgs : EventArgs { }
}
