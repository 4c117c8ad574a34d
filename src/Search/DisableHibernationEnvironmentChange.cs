/*
 * Turns hibernation off on Commit and restores the earlier state on Rollback. The _commited flag
 * makes repeated Commits no-ops until a Rollback succeeds, and makes Rollback act only after a
 * successful Commit. Failures are logged, not thrown.
 */
using System;
using Zaldaro.Logging;
using Zaldaro.Pinvokes.SafeNative;

namespace Zaldaro.Engine.Common.Search
{
	internal sealed class DisableHibernationEnvironmentChange : IEnvironmentChange
	{
		private bool _prevHibernationState;
		private bool _commited;

		public DisableHibernationEnvironmentChange()
		{
			_prevHibernationState = false;
			_commited = false;
		}

		public void Commit()
		{
			if (_commited) return;

			try
			{
				// The value returned by SetHibernationState is stored as the state to restore. If
				// the call throws, _commited stays false, so Rollback does nothing.
				_prevHibernationState = kernel32.SetHibernationState(false);
				_commited = true;
			}
			catch (Exception e)
			{
				Logger.Error("An exception was caught while trying to disable hibernation. Hibernation *may* still be enabled on the system.", e);
				_commited = false;
			}
		}

		public void Rollback()
		{
			if (!_commited) return;

			try
			{
				kernel32.SetHibernationState(_prevHibernationState);
				_commited = false;
			}
			catch (Exception e)
			{
				Logger.Error("An exception was caught while trying to reset hibernation state.", e);
			}
		}

		/// <summary>
		/// Every instance equals every other instance and all share one hash code, so hashed
		/// collections treat any two of these changes as duplicates.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null) return false;
			if (ReferenceEquals(this, obj)) return true;
			return obj is DisableHibernationEnvironmentChange;
		}

		public override int GetHashCode()
		{
			return typeof(DisableHibernationEnvironmentChange).GetHashCode();
		}
	}
}
