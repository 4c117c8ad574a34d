// Stand-in for Zaldaro.Utilities.Events.SimpleEventHandler, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Utilities.Events
{
    public delegate void SimpleEventHandler<T>(object sender, SimpleEventArgs<T> e);
}
