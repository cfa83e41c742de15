/*
 * Keeps a per-instance, case-insensitive map from string keys to values, and wraps every read and
 * write in the instance's reader-writer lock.
 */
using Origin.Threading;
using System.Collections.Generic;
namespace System
{
	public class LoginHelperProvider
	{
		private IDictionary<string, string> UserKey
		{
			get;
			set;
		}
		private ReaderWriterLockSafe Synchro
		{
			get;
			set;
		}
		public LoginHelperProvider()
		{
			this.UserKey = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			this.Synchro = new ReaderWriterLockSafe();
		}
		/// <summary>
		/// Replaces any existing value for the key, so adding a duplicate key does not throw.
		/// </summary>
		public void AddUserKey(string key, string value)
		{
			this.Synchro.EnterWriteLock();
			try
			{
				if (this.UserKey.ContainsKey(key))
				{
					this.UserKey.Remove(key);
				}
				this.UserKey.Add(key, value);
			}
			finally
			{
				this.Synchro.ExitWriteLock();
			}
		}
		/// <summary>
		/// A key that is not present is ignored.
		/// </summary>
		public void ReomveUserKey(string key)
		{
			this.Synchro.EnterWriteLock();
			try
			{
				if (this.UserKey.ContainsKey(key))
				{
					this.UserKey.Remove(key);
				}
			}
			finally
			{
				this.Synchro.ExitWriteLock();
			}
		}
		public bool ContainsKey(string key)
		{
			this.Synchro.EnterReadLock();
			try
			{
				return this.UserKey.ContainsKey(key);
			}
			finally
			{
				this.Synchro.ExitReadLock();
			}
		}
		/// <summary>
		/// Returns an empty string, not null, when the key is absent.
		/// </summary>
		public string ReturnValue(string key)
		{
			this.Synchro.EnterReadLock();
			try
			{
				if (this.ContainsKey(key))
				{
					return this.UserKey[key];
				}
				return "";
			}
			finally
			{
				this.Synchro.ExitReadLock();
			}
		}
	}
}
