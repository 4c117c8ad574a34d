using System.Diagnostics;
using System.Threading;

namespace Zaldaro.Engine.Common.Utilities
{
    /// <summary>
    /// Various utility methods pertaining to thread processing.
    /// </summary>
    public static class ThreadUtilities
    {
        /// <summary>
        /// Gets a stack trace corresponding to the provided target <see cref="Thread"/>.
        /// </summary>
        /// <remarks>
        /// This method uses <see cref="Thread.Suspend" /> and <see cref="Thread.Resume" />, which are
        /// known to be unsafe. It has the potential to lock all threads down if it fails to resume a
        /// thread. This method also employs a fallback thread to force that the suspended thread
        /// will be resumed. The fallback thread used the <see cref="ManualResetEvent" /> do know
        /// when to quit.
        /// </remarks>
        /// <param name="targetThread">The thread for which the stack trace will be returned.</param>
        /// <returns>
        /// The stack trace for the provided thread. Unless an exception occurs while attempting to
        /// capture the stack trace - in which case this method will return null - this method waits
        /// until the stack has been captured before returning.
        /// </returns>
        public static StackTrace GetStackTrace(Thread targetThread)
        {
            // Both events are created per call and never disposed here, so each capture leaves two
            // wait handles for the finalizer.
            var fallbackThreadReady = new ManualResetEvent(false);
            var exitedSafely = new ManualResetEvent(false);

            try
            {
                // The fallback thread keeps calling Resume every 400 ms until exitedSafely is set.
                // This covers a throw between Suspend and Resume that would otherwise leave the
                // target suspended.
                new Thread(
                    () =>
                    {
                        // let the fallback thread know that it's started
                        fallbackThreadReady.Set();

                        // Wait until we've retrieved the stack trace.
                        // Wait for 400ms: if we haven't aborted by then, then resume the target thread.
                        while (!exitedSafely.WaitOne(400))
                        {
                            // Resume throws when the target is not suspended, so failures are
                            // swallowed and the loop keeps going until told to stop.
                            try
                            {
                                targetThread.Resume();
                            }
                            catch
                            {
                            }
                        }
                    }).Start();

                // Suspend must not happen before the fallback loop is running, or a failure right
                // after Suspend would have nothing to resume the target.
                fallbackThreadReady.WaitOne();

                targetThread.Suspend();

                StackTrace stackTrace = null;
                try
                {
                    // A thread that is not suspended, or has already exited, raises
                    // ThreadStateException, and null is returned in that case.
                    stackTrace = new StackTrace(targetThread, true);
                }
                catch (ThreadStateException)
                {
                }

                try
                {
                    targetThread.Resume();
                }
                catch (ThreadStateException)
                {
                }

                return stackTrace;
            }
            finally
            {
                // This is set on every exit path, including exceptions, so the fallback thread
                // ends within one 400 ms wait.
                exitedSafely.Set();
            }
        }
    }
}
