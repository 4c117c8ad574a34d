// Stand-in for Zaldaro.AtlasIntegration.Api.IAtlasIntegration, from an assembly that cannot be had here.
// The calls on an Atlas server. Each answer carries an error text, empty or null when the call succeeded.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Zaldaro.AtlasIntegration.Api
{
    public interface IAtlasIntegration
    {
        Task<(Case Created, string Error)> CreateCase(Case atlasCase);

        Task<(Case Updated, string Error)> UpdateCase(Case atlasCase);

        Task<(Item Created, string Error)> CreateItem(Item item);

        Task<(Item Updated, string Error)> UpdateItem(Item item);

        Task<(Exam Created, string Error)> CreateExam(Exam exam);

        /// <summary>Returns "200" when the event was recorded, otherwise the error text.</summary>
        Task<string> SendEvent(EventType eventType, string title, string description, Case atlasCase, Item item);

        Task<(IEnumerable<Case> Cases, string Error)> GetCases();

        Task<(Case Case, string Error)> GetCase(string url);

        Task<(IEnumerable<User> Users, string Error)> GetUsers();

        Task<(ICollection<Item> Items, string Error)> GetItemsForCase(Case atlasCase);

        /// <summary>The names of the server's case types.</summary>
        Task<(bool IsOk, string Err, IEnumerable<string> Value)> GetCaseTypes();
    }
}
