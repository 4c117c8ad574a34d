using System;

namespace Zaldaro.Engine.Common.Search.Acquisition;

/// <summary>
/// Information received when an imaging operation has completed.
/// </summary>
public sealed class SearchEngineImagingCompleteEventArgs
{
    /// <summary>
    /// Initializes a new instance of the <see cref="SearchEngineImagingCompleteEventArgs"/> class.
    /// </summary>
    /// <param name="exception">
    /// Exception that may have occurred during imaging.
    /// </param>
    public SearchEngineImagingCompleteEventArgs(Exception exception)
    {
        // Null when imaging finished without an error; the controller passes the exception from
        // the imaging result or the one it caught.
        Exception = exception;
    }

    /// <summary>
    /// Gets the exception that occurred during imaging.
    /// </summary>
    public Exception Exception { get; }
}
