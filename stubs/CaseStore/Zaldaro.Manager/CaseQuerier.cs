// Stand-in for Zaldaro.Manager.CaseQuerier, from an assembly that cannot be had here.
// Runs queries on one case store, one at a time.
using System;
using System.Threading;
using System.Threading.Tasks;
using Zaldaro.Data.SQLite;
using Zaldaro.Manager.Attachments;
using Zaldaro.Model.Case;

namespace Zaldaro.Manager
{
    internal sealed class CaseQuerier : ICaseQuerier
    {
        private readonly object _lock = new object();
        private readonly DataStoreSQLite _store;
        private readonly IManagerProvider _provider;

        public CaseQuerier(DataStoreSQLite store, IManagerProvider provider, ICaseInfo caseInfo, ICaseAttachmentManagerConfiguration attachmentConfiguration)
        {
            _store = store;
            _provider = provider;
            CaseInfo = caseInfo;
            AttachmentConfiguration = attachmentConfiguration;
        }

        public ICaseInfo CaseInfo { get; }

        public ICaseAttachmentManagerConfiguration AttachmentConfiguration { get; }

        public Task<QueryResult<T>> TryQuery<T>(Func<IManagerProvider, CancellationToken, T> query, CancellationToken cancellationToken = default)
        {
            if (query == null)
            {
                throw new ArgumentNullException(nameof(query));
            }
            return Task.Run(() =>
            {
                try
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    lock (_lock)
                    {
                        return new QueryResult<T>(true, query(_provider, cancellationToken));
                    }
                }
                catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
                {
                    return new QueryResult<T>(false, default(T));
                }
            });
        }

        public void Dispose()
        {
            _store.Close();
        }
    }
}
