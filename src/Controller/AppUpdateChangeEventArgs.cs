using System;
using System.Collections.Generic;
 
namespace Zaldaro.Engine.Common.Controller
{
    /// <summary>
    /// Carries column mappings plus preview rows for one table. The lists are held by reference, so
    /// later changes by the caller show through.
    /// </summary>
    public class AppUpdateChangeEventArgs : EventArgs
    {
        public AppUpdateChangeEventArgs(Dictionary<string, string> mappedColumns, List<string> previewColumns, List<string[]> previewValues, string tableName)
        {
            MappedColumns = mappedColumns;
            PreviewColumns = previewColumns;
            PreviewValues = previewValues;
            TableName = tableName;
        }
        /// <summary>
        /// Maps column names to column names.
        /// </summary>
        public Dictionary<string, string> MappedColumns { get; }        
        public List<string> PreviewColumns { get; }        
        /// <summary>
        /// Each array is one preview row.
        /// </summary>
        public List<string[]> PreviewValues { get; }        
        public string TableName { get; }        
    }
}
