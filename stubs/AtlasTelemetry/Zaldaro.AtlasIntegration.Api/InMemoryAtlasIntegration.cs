// Stand-in for the Atlas server behind IAtlasIntegration: keeps cases, items, exams, users, case types
// and events in memory and answers the calls from them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Zaldaro.AtlasIntegration.Api
{
    public class InMemoryAtlasIntegration : IAtlasIntegration
    {
        private readonly object _lock = new object();
        private readonly string _serverUrl;
        private readonly Dictionary<int, Case> _cases = new Dictionary<int, Case>();
        private readonly Dictionary<int, Item> _items = new Dictionary<int, Item>();
        private readonly Dictionary<int, Exam> _exams = new Dictionary<int, Exam>();
        private readonly List<User> _users = new List<User>();
        private readonly List<string> _caseTypes = new List<string>();
        private readonly List<(EventType Type, string Title, string Description, int? CaseId, int? ItemId)> _events =
            new List<(EventType, string, string, int?, int?)>();
        private int _nextCaseId = 1;
        private int _nextItemId = 1;
        private int _nextExamId = 1;

        public InMemoryAtlasIntegration(string serverUrl)
        {
            _serverUrl = string.IsNullOrEmpty(serverUrl) ? "atlas://local" : serverUrl;
        }

        /// <summary>Registers a user on the server and returns it.</summary>
        public User AddUser(string displayName)
        {
            lock (_lock)
            {
                var user = new User(_users.Count + 1, displayName);
                _users.Add(user);
                return user;
            }
        }

        /// <summary>Registers a case type name on the server.</summary>
        public void AddCaseType(string name)
        {
            lock (_lock)
            {
                if (!_caseTypes.Contains(name))
                {
                    _caseTypes.Add(name);
                }
            }
        }

        /// <summary>The exams stored on the server.</summary>
        public IReadOnlyList<Exam> Exams
        {
            get { lock (_lock) { return _exams.Values.ToList(); } }
        }

        /// <summary>The events recorded on the server, oldest first.</summary>
        public IReadOnlyList<(EventType Type, string Title, string Description, int? CaseId, int? ItemId)> Events
        {
            get { lock (_lock) { return _events.ToList(); } }
        }

        public Task<(Case Created, string Error)> CreateCase(Case atlasCase)
        {
            if (atlasCase == null)
            {
                return Task.FromResult<(Case, string)>((null, "No case given"));
            }

            lock (_lock)
            {
                var id = _nextCaseId++;
                var stored = new Case
                {
                    Id = id,
                    Title = $"CASE-{id:D5}",
                    Url = $"{_serverUrl}/cases/{id}",
                    Metadata = Copy(atlasCase.UpdatedMetadata ?? atlasCase.Metadata),
                    CreatedById = atlasCase.CreatedById
                };
                if (stored.CreatedById.HasValue && _users.All(u => u.Id != stored.CreatedById.Value))
                {
                    _nextCaseId--;
                    return Task.FromResult<(Case, string)>((null, $"Unknown user {stored.CreatedById.Value}"));
                }

                _cases[id] = stored;
                return Task.FromResult<(Case, string)>((CopyCase(stored), null));
            }
        }

        public Task<(Case Updated, string Error)> UpdateCase(Case atlasCase)
        {
            lock (_lock)
            {
                if (atlasCase == null || !_cases.TryGetValue(atlasCase.Id, out var stored))
                {
                    return Task.FromResult<(Case, string)>((null, $"Case {atlasCase?.Id} not found"));
                }

                if (atlasCase.UpdatedMetadata != null)
                {
                    stored.Metadata.Type = atlasCase.UpdatedMetadata.Type ?? stored.Metadata.Type;
                    stored.Metadata.Description = atlasCase.UpdatedMetadata.Description ?? stored.Metadata.Description;
                }

                return Task.FromResult<(Case, string)>((CopyCase(stored), null));
            }
        }

        public Task<(Item Created, string Error)> CreateItem(Item item)
        {
            lock (_lock)
            {
                if (item == null || !_cases.ContainsKey(item.CaseId))
                {
                    return Task.FromResult<(Item, string)>((null, $"Case {item?.CaseId} not found"));
                }

                var id = _nextItemId++;
                var stored = new Item(item.CaseId)
                {
                    Id = id,
                    Title = string.IsNullOrEmpty(item.Title) ? $"ITEM-{id:D5}" : item.Title,
                    Metadata = Copy(item.UpdatedMetadata ?? item.Metadata),
                    CreatedById = item.CreatedById
                };
                _items[id] = stored;
                return Task.FromResult<(Item, string)>((CopyItem(stored), null));
            }
        }

        public Task<(Item Updated, string Error)> UpdateItem(Item item)
        {
            lock (_lock)
            {
                if (item == null || !_items.TryGetValue(item.Id, out var stored))
                {
                    return Task.FromResult<(Item, string)>((null, $"Item {item?.Id} not found"));
                }

                if (!string.IsNullOrEmpty(item.Title))
                {
                    stored.Title = item.Title;
                }

                if (item.UpdatedMetadata != null)
                {
                    stored.Metadata = Copy(item.UpdatedMetadata);
                }

                return Task.FromResult<(Item, string)>((CopyItem(stored), null));
            }
        }

        public Task<(Exam Created, string Error)> CreateExam(Exam exam)
        {
            lock (_lock)
            {
                if (exam == null || !_cases.ContainsKey(exam.CaseId))
                {
                    return Task.FromResult<(Exam, string)>((null, $"Case {exam?.CaseId} not found"));
                }

                if (!_items.TryGetValue(exam.ItemId, out var item) || item.CaseId != exam.CaseId)
                {
                    return Task.FromResult<(Exam, string)>((null, $"Item {exam.ItemId} not found in case {exam.CaseId}"));
                }

                var stored = new Exam(exam.CaseId, exam.ItemId)
                {
                    Id = _nextExamId++,
                    CreatedById = exam.CreatedById
                };
                stored.Tags.AddRange(exam.Tags);
                stored.NewNotes.AddRange(exam.NewNotes.Select(n => new ExamNote { Action = n.Action, Result = n.Result, User = n.User }));
                _exams[stored.Id] = stored;
                return Task.FromResult<(Exam, string)>((stored, null));
            }
        }

        public Task<string> SendEvent(EventType eventType, string title, string description, Case atlasCase, Item item)
        {
            lock (_lock)
            {
                if (atlasCase != null && !_cases.ContainsKey(atlasCase.Id))
                {
                    return Task.FromResult($"Case {atlasCase.Id} not found");
                }

                if (item != null && !_items.ContainsKey(item.Id))
                {
                    return Task.FromResult($"Item {item.Id} not found");
                }

                _events.Add((eventType, title, description, atlasCase?.Id, item?.Id));
                return Task.FromResult("200");
            }
        }

        public Task<(IEnumerable<Case> Cases, string Error)> GetCases()
        {
            lock (_lock)
            {
                IEnumerable<Case> cases = _cases.Values.OrderBy(c => c.Id).Select(CopyCase).ToList();
                return Task.FromResult((cases, (string)null));
            }
        }

        public Task<(Case Case, string Error)> GetCase(string url)
        {
            lock (_lock)
            {
                var found = _cases.Values.FirstOrDefault(c => string.Equals(c.Url, url, StringComparison.OrdinalIgnoreCase));
                return Task.FromResult<(Case, string)>(found == null ? (null, $"No case at {url}") : (CopyCase(found), null));
            }
        }

        public Task<(IEnumerable<User> Users, string Error)> GetUsers()
        {
            lock (_lock)
            {
                IEnumerable<User> users = _users.ToList();
                return Task.FromResult((users, (string)null));
            }
        }

        public Task<(ICollection<Item> Items, string Error)> GetItemsForCase(Case atlasCase)
        {
            lock (_lock)
            {
                if (atlasCase == null || !_cases.ContainsKey(atlasCase.Id))
                {
                    return Task.FromResult<(ICollection<Item>, string)>((null, $"Case {atlasCase?.Id} not found"));
                }

                ICollection<Item> items = _items.Values.Where(i => i.CaseId == atlasCase.Id).OrderBy(i => i.Id).Select(CopyItem).ToList();
                return Task.FromResult((items, (string)null));
            }
        }

        public Task<(bool IsOk, string Err, IEnumerable<string> Value)> GetCaseTypes()
        {
            lock (_lock)
            {
                IEnumerable<string> types = _caseTypes.ToList();
                return Task.FromResult((true, (string)null, types));
            }
        }

        private static CaseMetadata Copy(CaseMetadata metadata)
        {
            return new CaseMetadata { Type = metadata?.Type, Description = metadata?.Description };
        }

        private static ItemMetadata Copy(ItemMetadata metadata)
        {
            return new ItemMetadata
            {
                IdentifiyingNumber = metadata?.IdentifiyingNumber,
                IdentifiyingNumberType = metadata?.IdentifiyingNumberType,
                Size = metadata?.Size,
                DeviceType = metadata?.DeviceType?.ToArray()
            };
        }

        private static Case CopyCase(Case stored)
        {
            return new Case
            {
                Id = stored.Id,
                Title = stored.Title,
                Url = stored.Url,
                Metadata = Copy(stored.Metadata),
                CreatedById = stored.CreatedById
            };
        }

        private static Item CopyItem(Item stored)
        {
            return new Item(stored.CaseId)
            {
                Id = stored.Id,
                Title = stored.Title,
                Metadata = Copy(stored.Metadata),
                CreatedById = stored.CreatedById
            };
        }
    }
}
