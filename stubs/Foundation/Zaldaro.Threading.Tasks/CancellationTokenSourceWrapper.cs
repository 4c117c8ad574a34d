// Stand-in for Zaldaro.Threading.Tasks.CancellationTokenSourceWrapper, from an assembly that cannot be had here.
// An ICancellationTokenSource over a System.Threading.CancellationTokenSource.
using System;
using System.Threading;

namespace Zaldaro.Threading.Tasks
{
    public sealed class CancellationTokenSourceWrapper : ICancellationTokenSource, IDisposable
    {
        private readonly CancellationTokenSource _source;

        public CancellationTokenSourceWrapper()
            : this(new CancellationTokenSource())
        {
        }

        public CancellationTokenSourceWrapper(CancellationTokenSource source)
        {
            _source = source ?? throw new ArgumentNullException(nameof(source));
            Token = new TokenView(_source.Token);
        }

        /// <summary>The source's token, for the code that watches for cancellation.</summary>
        public ICancellationToken Token { get; }

        public void Cancel()
        {
            _source.Cancel();
        }

        public void Dispose()
        {
            _source.Dispose();
        }

        private sealed class TokenView : ICancellationToken
        {
            private readonly CancellationToken _token;

            public TokenView(CancellationToken token)
            {
                _token = token;
            }

            public bool IsCancellationRequested => _token.IsCancellationRequested;

            public void ThrowIfCancellationRequested()
            {
                _token.ThrowIfCancellationRequested();
            }
        }
    }
}
