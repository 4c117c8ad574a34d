using System;

namespace Zaldaro.Engine.Common.Controller
{
    /// <summary>
    /// Pairs a column name with its position.
    /// </summary>
    class ColumnMapping
    {
        /// <summary>
        /// No check on either argument; a negative index or a null name is stored as given.
        /// </summary>
        internal ColumnMapping(string columnName, int index){
            this.ColumnName = columnName;
            this.Index = index;
        }
        internal string ColumnName { get; set; }
        internal int Index { get; set; }
    }
}
