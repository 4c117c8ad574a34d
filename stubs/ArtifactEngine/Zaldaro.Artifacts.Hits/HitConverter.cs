// Stand-in for Zaldaro.Artifacts.Hits.HitConverter, from an assembly that cannot be had here.
// Holds the marker a hit converter returns for a hit it sent back to the shared queue.
using System;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Zaldaro.Manager;

namespace Zaldaro.Artifacts.Hits
{
    public static class HitConverter
    {
        /// <summary>
        /// The requeued-hit marker: compared by reference only; it carries no data and every member
        /// throws NotSupportedException.
        /// </summary>
        public static readonly IScannedHit RequeuedHit = (IScannedHit)new MarkerProxy(typeof(IScannedHit)).GetTransparentProxy();

        private sealed class MarkerProxy : RealProxy
        {
            public MarkerProxy(Type type)
                : base(type)
            {
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                switch (call.MethodName)
                {
                    case "GetHashCode":
                        return new ReturnMessage(0x52455155, null, 0, call.LogicalCallContext, call);
                    case "Equals":
                        return new ReturnMessage(ReferenceEquals(call.Args[0], GetTransparentProxy()), null, 0, call.LogicalCallContext, call);
                    case "ToString":
                        return new ReturnMessage("RequeuedHit", null, 0, call.LogicalCallContext, call);
                    case "GetType":
                        return new ReturnMessage(typeof(IScannedHit), null, 0, call.LogicalCallContext, call);
                }

                return new ReturnMessage(new NotSupportedException("HitConverter.RequeuedHit only marks a requeued hit; it has no data."), call);
            }
        }
    }
}
