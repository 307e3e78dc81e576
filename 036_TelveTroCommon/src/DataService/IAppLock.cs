using System;

namespace TelveTro.Common.DataService
{
	/// <summary>
	/// Specifies the mode for an AppLock, as well as the current mode if returned from IAppLock.LockMode.
	/// </summary>
	/// <remarks>
	/// Resolves to:
	/// 
	/// Shared             = 0  //Locked in shared mode.
	/// Update             = 1  //Locked in update mode.
	/// Exclusive          = 2  //Locked in exclusive mode.
	/// IntentExclusive    = 3  //Locked in intent exclusive mode.
	/// IntentShared       = 4  //Locked in intent shared mode.
	/// 
	/// For more information, see the T-SQL reference for sp_getapplock.
	/// </remarks>
	public enum AppLockMode
	{
		/// <summary>
		/// Locked in shared mode allows other database users and processes to simultaneously require a lock
		/// on the current resource that has this level or a more permissive level.
		/// </summary>
		Shared,

		/// <summary>
		/// Locked in update mode allows other database users and processes to simultaneously require a lock on the
		/// current resource that has a level of Shared, Update, or IntentShared.
		/// </summary>
		Update,

		/// <summary>
		/// Locked in exclusive mode allows no locks of any kind to be placed simultaneously.
		/// </summary>
		Exclusive,

		/// <summary>
		/// Locked in intent exclusive mode allows other clients to request IntentShared mode or IntentExclusive mode locks.
		/// Similar to AppLockMode.IntentShared, except that AppLockMode.IntentExclusive ensures that the current resource is being
		/// locked in order to update data. Only one database user or process can have a lock of this type on the resource at one time.
		/// </summary>
		IntentExclusive,

		/// <summary>
		/// Locked in intent shared mode allows other clients to require either Shared locks or IntentExclusive locks.
		/// Other clients cannot require Update or Exclusive locks. AppLockMode.IntentShared is a less restrictive lock than Shared.
		/// Multiple database users or processes can share at this level for the current resource, they require Shared locks.
		/// </summary>
		IntentShared
	}

	/// <summary>
	/// Provides a wrapper around sp_getapplock / sp_releaseapplock.
	/// </summary>
	/// <remarks>
	/// For more information, see the T-SQL reference for sp_getapplock.
	/// </remarks>
	public interface IAppLock : IDisposable
	{
		/// <summary>
		/// Gets the resource name.
		/// </summary>
		/// <value>The resource name.</value>
		string ResourceName { get; }

		/// <summary>
		/// Gets the lock mode.
		/// </summary>
		/// <value>The lock mode.</value>
		AppLockMode LockMode { get; }

		/// <summary>
		/// Releases the lock.
		/// </summary>
		void Release();

		/// <summary>
		///  Verifies proper scoping and ownership on server.
		/// </summary>
		/// <returns>True if current, false otherwise.</returns>
		bool Validate();
	}
}
