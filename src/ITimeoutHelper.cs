/*
 * Receives a report that a given worker thread has timed out.
 */
using Zaldaro.Engine.Common.Multithreading;

namespace Zaldaro.Engine.Common
{
    public interface ITimeoutHelper
    {
        void ReportTimeout(IWorkerThread thread);
    }
}
