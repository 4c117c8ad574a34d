using System;
using System.Collections.Generic;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Engine.Common.SearchDefinitions;

namespace Zaldaro.Engine.Common.SearchStatus {
    /// <summary>
    /// Class responsible for tracking the status of search definitions
    /// </summary>
    public interface ISearchDefinitionStatusController {
        /// <summary>
        /// Raised when a search definition begins. 
        /// </summary>
        event EventHandler<SearchDefinitionChangedEventArgs> SearchDefinitionStarted;

        /// <summary>
        /// This event can be fired a single search definition is complete,
        /// if it is not tied to an image profile.
        ///
        /// Note that it's not guaranteed that this event will be fired.
        /// If no search definitions are provided in the beginning,
        /// this event is only fired when all search definitions in the
        /// group are finished and <see cref="CompleteSearchDefinition"/> is called.
        /// </summary>
        event EventHandler<SearchDefinitionChangedEventArgs> SearchDefinitionFinished;

        /// <summary>
        /// Raised when a search type begins.
        /// </summary>
        event EventHandler<SearchTypeStatusChangedEventArgs> SearchTypeStarted; 

        /// <summary>
        /// Raised when a search type is finished. This event will be raised
        /// multiple times if there are multiple search definitions.
        /// 
        /// If <see cref="FinishCurrentSearchDefinitions()"/> was called,
        /// this event will not be fired.
        /// </summary>
        event EventHandler<SearchTypeStatusChangedEventArgs> SearchTypeFinished; 

        /// <summary>
        /// The search definitions that have finished.
        /// </summary>
        IReadOnlyCollection<ISearchDefinition> FinishedSearchDefinitions {
            // Only definitions that have already been completed appear here. An in-progress
            // definition is not included.
            get;
        }

        /// <summary>
        /// Lets the controller know that a search definition is starting
        /// </summary>
        void StartSearchDefinition( ISearchDefinition searchDefinition );

        /// <summary>
        /// Lets the controller know that a search definition has finished.
        ///
        /// Note that this method only needs to be called if:
        /// - more than one search definition is provided in the beginning
        /// - the search definition is not tied to a MountableImageProfile
        /// that searches all non-mounted files
        /// </summary>
        void CompleteSearchDefinition( ISearchDefinition searchDefinition );

        /// <summary>
        /// Completes any search definitions that need to be completed.
        ///
        /// If there are any outstanding incomplete searches, then also send
        /// a completion status for them.
        /// </summary>
        void FinishCurrentSearchDefinitions();

        /// <summary>
        /// Tells the controller that a particular search type has begun
        /// that is counted in bytes.
        /// 
        /// Tied to number of threads to be searched.
        /// </summary>
        void StartSearchTypeByteCount( SearchType type, int numThreads );

        /// <summary>
        /// Tells the controller that a particular search type has completed.
        /// </summary>
        void CompleteSearchType( SearchType type );

        /// <summary>
        /// Tells the controller that a particular search type has begun
        /// that is counted in number of files.
        /// 
        /// Tied to number of threads to be searched.
        /// </summary>
        void StartSearchTypeFileCount( SearchType type, int numThreads );

        /// <summary>
        /// Updates the status of a thread during searching.
        /// </summary>
        void UpdateSearcherThreadStatus( string newStatus );

        /// <summary>
        /// Caches the total number of files of the type to be searched.
        /// This total  will only be re-cached when the search status is
        /// reinitialized, or if this method is called again.
        /// </summary>
        void SetTotalNumFiles( SearchType type, int totalNumFiles );

        /// <summary>
        /// Caches the total size of the files in bytes of the type to be searched.
        /// This total will only be re-cached when the search status is
        /// reinitialized, or if this method is called again.
        /// </summary>
        void SetTotalNumBytes( SearchType type, long totalNumBytes );

        /// <summary>
        /// Notifies the controller that a number of files
        /// have been searched.
        /// </summary>
        void ProgressNumFilesSearched( SearchType type, int numFiles=1 );

        /// <summary>
        /// Updates the status for the individual work thread.
        /// 
        /// The work item title provided is displayed as the
        /// title on the reporting.
        /// </summary>
        void UpdateThreadWorkItem(int threadId, string workItem, string title);

        /// <summary>
        /// Updates the status for the individual work thread.
        /// </summary>
        void UpdateThreadWorkItem(int threadId, string workItem);
    }
}
