/*
 * Event data holding one settable Type, which stays null until a handler sets it.
 */
using System;

namespace Zaldaro.Engine.Common.Search
{
    public class SearcherFactoryTypeQueryEventArgs : EventArgs
    {
        public Type Type { get; set; }
    }
}
