// Stand-in for DiscUtils.ThreadSafeRefCountStream, from an assembly that cannot be had here.
using System;

namespace DiscUtils
{
    public class ThreadSafeRefCountStream { }
}
