#region Using Directives
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;
#endregion

namespace TelveTro.Common.Security
{
	/// <summary>
	/// Maintains a set of privileges (or roles) for an application,
	/// which can be used for fine-grained access control within that application.
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	public abstract class PrivilegesBase
	{
		#region Protected data

		/// <summary>
		/// One ASCII byte per position, '1' for set and '0' for cleared, indexed by
		/// Privilege.Position. Its length comes from MaxNumberOfStaticRoles or from the string
		/// given.
		/// </summary>
		private byte[] _bytePrivileges;

		public const char RoleSet = '1';
		public const char RoleCleared = '0';

		#endregion

		/// <summary>
		/// Static and shared by every instance and derived type. A dynamic privilege added or
		/// removed by one instance changes name and position lookups for all of them.
		/// </summary>
		private static readonly Dictionary<int, Privilege> _positionToPrivilege = new Dictionary<int, Privilege>();
		private static readonly Dictionary<string, Privilege> _nameToPrivilege = new Dictionary<string, Privilege>();

		private readonly List<Privilege> _dynamicPrivileges = new List<Privilege>();

		/// <summary>
		/// List of static privileges.
		/// </summary>
		private static IList<Privilege> _staticPrivileges = new List<Privilege>();

		/// <summary>
		/// Allows derived classes to initialize static privileges.
		/// </summary>
		/// <param name="staticPrivileges"></param>
		protected static void InitializeStaticPrivileges(IList<Privilege> staticPrivileges)
		{
			// The maps are never cleared here. Calling this again with any already-added privilege
			// throws, and entries from an earlier list stay mapped.
			_staticPrivileges = staticPrivileges;

			foreach (Privilege privilege in _staticPrivileges)
			{
				AddToMaps(privilege);
			}
		}

		/// <summary>
		/// These are not in the maps, and EnableRole and ClearRole do not special-case them.
		/// Passing either there throws IndexOutOfRangeException.
		/// </summary>
		public static Privilege AlwaysGranted = new Privilege(-100, "__AlwaysGranted__");
		public static Privilege AlwaysDenied = new Privilege(-200, "__AlwaysDenied__");

		protected delegate PrivilegesBase PrivilegesBaseCreator();

		protected delegate PrivilegesBase PrivilegesBaseAllOrNoneCreator(bool all);

		protected delegate PrivilegesBase PrivilegesBaseFromExistingCreator(string privilegeList);

		/// <summary>
		/// Each derived class must assign these in its static setup. The matching
		/// CreateApplicationPrivileges overload throws InvalidOperationException while they are
		/// null. They are static, so the last assignment wins for all callers.
		/// </summary>
		protected static PrivilegesBaseCreator CreatePrivilegesBase;
		protected static PrivilegesBaseAllOrNoneCreator CreatePrivilegesBaseAllOrNone;
		protected static PrivilegesBaseFromExistingCreator CreatePrivilegesBaseFromExisting;

		public static PrivilegesBase CreateApplicationPrivileges()
		{
			if (CreatePrivilegesBase == null)
			{
				throw new InvalidOperationException("Derived class did not set the CreatePrivilegesBase delegate.");
			}

			return CreatePrivilegesBase();
		}

		public static PrivilegesBase CreateApplicationPrivileges(bool all)
		{
			if (CreatePrivilegesBaseAllOrNone == null)
			{
				throw new InvalidOperationException("Derived class did not set the CreatePrivilegesBaseAllOrNone delegate.");
			}

			return CreatePrivilegesBaseAllOrNone(all);
		}

		public static PrivilegesBase CreateApplicationPrivileges(string existing)
		{
			if (CreatePrivilegesBaseFromExisting == null)
			{
				throw new InvalidOperationException("Derived class did not set the CreatePrivilegesBaseFromExisting delegate.");
			}

			return CreatePrivilegesBaseFromExisting(existing);
		}

		/// <summary>
		/// MaxNumberOfStaticRoles is called from the base constructor before any derived
		/// constructor body runs, so the override must not depend on derived instance fields. For 4
		/// roles the start value is "0000".
		/// </summary>
		protected PrivilegesBase()
		{
			//by default, all privileges are cleared
			_bytePrivileges = Encoding.UTF8.GetBytes(string.Empty.PadLeft(MaxNumberOfStaticRoles, RoleCleared));
		}

		protected PrivilegesBase(bool all)
		{
			//if all is true, all privileges are set; otherwise, all are cleared
			if (all)
			{
				_bytePrivileges = Encoding.UTF8.GetBytes(string.Empty.PadLeft(MaxNumberOfStaticRoles, RoleSet));
			}
			else
			{
				_bytePrivileges = Encoding.UTF8.GetBytes(string.Empty.PadLeft(MaxNumberOfStaticRoles, RoleCleared));
			}
		}

		/// <summary>
		/// Taken as-is with no length check, so the string must be long enough for the highest
		/// position that is queried.
		/// </summary>
		protected PrivilegesBase(string privilegeList)
		{
			_bytePrivileges = Encoding.UTF8.GetBytes(privilegeList);
		}

		#region Public methods

		[SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "System.String.Format(System.String,System.Object)"), SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "System.Int32.ToString(System.Int32)")]
		private static void AddToMaps(Privilege privilege)
		{
			Privilege temp;

			//first, see if this privilege is already in the maps. bail if it's in there already.

			if (_positionToPrivilege.TryGetValue(privilege.Position, out temp))
			{
				throw new InvalidOperationException("Already added privilege " + privilege.Name + " to position list");
			}

			if (_nameToPrivilege.TryGetValue(privilege.Name, out temp))
			{
				throw new InvalidOperationException("Already added privilege " + privilege.Name + " to name list");
			}

			_positionToPrivilege.Add(privilege.Position, privilege);
			_nameToPrivilege.Add(privilege.Name, privilege);
		}

		private static void RemoveFromMaps(Privilege privilege)
		{
			Privilege temp;

			//first, see if this privilege is in the maps. if not, no need to remove it.

			if (_positionToPrivilege.TryGetValue(privilege.Position, out temp))
			{
				_positionToPrivilege.Remove(privilege.Position);
			}

			if (_nameToPrivilege.TryGetValue(privilege.Name, out temp))
			{
				_nameToPrivilege.Remove(privilege.Name);
			}
		}

		/// <summary>
		/// Converts privileges to a string of zeroes and ones suitable for sending back to the client.
		/// </summary>
		/// <returns>A String of zeroes and ones representing the privileges.</returns>
		public override string ToString()
		{
			// Returns the same '0'/'1' text that the string constructor accepts, so a list
			// round-trips.
			return Encoding.UTF8.GetString(_bytePrivileges);
		}

		/// <summary>
		/// Returns the Privilege class used for the corresponding CommonPrivilege.
		/// </summary>
		public static Privilege GetPrivilege(CommonPrivilege commonPrivilege)
		{
			// Does not run VerifyCommonPrivilegeSupport, so an unmapped value throws
			// KeyNotFoundException.
			return CommonPrivilegeSupport[commonPrivilege];
		}

		/// <summary>
		/// Returns the Privilege class used for a privilege named privilegeName.
		/// </summary>
		/// <param name="privilegeName">The name of the privilege. Case-sensitive.</param>
		/// <returns>The corresponding privilege.</returns>
		/// <exception cref="ArgumentException">Thrown if the privilege could not be located.</exception>
		public static Privilege GetPrivilege(string privilegeName)
		{
			Privilege result;

			if (_nameToPrivilege.TryGetValue(privilegeName, out result))
			{
				return result;
			}

			throw new ArgumentException("Unknown privilege name " + privilegeName, "privilegeName");
		}

		/// <summary>
		/// Returns the Privilege class used for a privilege at the position position.
		/// </summary>
		/// <param name="privilegePosition">The position of the privilege in the privileges bitmask.</param>
		/// <returns>The corresponding privilege instance.</returns>
		/// <exception cref="ArgumentException">Thrown if the privilege could not be located.</exception>
		public static Privilege GetPrivilege(int privilegePosition)
		{
			Privilege result;

			if (_positionToPrivilege.TryGetValue(privilegePosition, out result))
			{
				return result;
			}

			throw new ArgumentException("Unknown privilege position " + privilegePosition.ToString(), "privilegePosition");
		}

		/// <summary>
		/// Enables the privilege corresponding to role.
		/// </summary>
		/// <param name="role">The privilege.</param>
		public void EnableRole(Privilege role)
		{
			_bytePrivileges[(int)role] = (byte)RoleSet;
		}

		/// <summary>
		/// Clears the privilege corresponding to role.
		/// </summary>
		/// <param name="role">The privilege.</param>
		public void ClearRole(Privilege role)
		{
			_bytePrivileges[(int)role] = (byte)RoleCleared;
		}

		/// <summary>
		/// Determines if the current set of role privileges contains the privilege specified.
		/// </summary>
		/// <param name="role">The privileges.</param>
		/// <returns>True if the set of role privileges contains the role specified, otherwise false.</returns>
		public virtual bool HasRole(Privilege role)
		{
			// Matched by reference, so another Privilege with the same name or position is not
			// treated as a sentinel here. The string and int overloads match by name and position
			// instead.
			if (ReferenceEquals(role, AlwaysGranted))
			{
				return true;
			}

			if (ReferenceEquals(role, AlwaysDenied))
			{
				return false;
			}

			// A position past the end of the string throws IndexOutOfRangeException rather than
			// returning false.
			return _bytePrivileges[(int)role] == (byte)RoleSet;
		}

		/// <summary>
		/// Determines if the current set of role privileges contains the privilege specified.
		/// </summary>
		/// <param name="role">The standard privileges.</param>
		/// <returns>True if the set of role privileges contains the role specified, otherwise false.</returns>
		public bool HasRole(CommonPrivilege role)
		{
			VerifyCommonPrivilegeSupport();

			Privilege p = CommonPrivilegeSupport[role];

			return HasRole(p);
		}

		/// <summary>
		/// Determines if the current set of role privileges contains the role specified.
		/// </summary>
		/// <returns>True if the set of role privileges contains the role privilege specified, otherwise false.</returns>
		/// <exception cref="ArgumentException">Thrown if the privilege cannot be located.</exception>
		public bool HasRole(string roleName)
		{
			if (roleName == AlwaysGranted.Name)
			{
				return true;
			}

			if (roleName == AlwaysDenied.Name)
			{
				return false;
			}

			Privilege role;

			if (_nameToPrivilege.TryGetValue(roleName, out role))
			{
				return HasRole(role);
			}

			throw new ArgumentException("Unknown role name '" + roleName + "'", "roleName");
		}

		/// <summary>
		/// Determines if the current set of role privileges contains all existing role privileges specified.
		/// </summary>
		/// <param name="roles">The collection of privileges to check.</param>
		/// <returns>True if the set of role privileges contains ALL roles specified, otherwise false.</returns>
		public bool HasAllRoles(IEnumerable<Privilege> roles)
		{
			// An empty collection returns true.
			foreach (Privilege role in roles)
			{
				if (!HasRole(role))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Determines if the current set of role privileges contains any existing role privileges specified.
		/// </summary>
		/// <param name="roles">The collection of privileges to check.</param>
		/// <returns>True if the set of role privileges contains ANY roles specified, otherwise false.</returns>
		public bool HasAnyRoles(IEnumerable<Privilege> roles)
		{
			// An empty collection returns false.
			foreach (Privilege role in roles)
			{
				if (HasRole(role))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Determines if the current set of role privileges contains the role specified.
		/// </summary>
		/// <param name="position">The privilege's position in the bitmask.</param>
		/// <returns>True or false.</returns>
		/// <exception cref="ArgumentException">Thrown if the position cannot be located.</exception>
		public bool HasRole(int position)
		{
			if (position == AlwaysGranted.Position)
			{
				return true;
			}

			if (position == AlwaysDenied.Position)
			{
				return false;
			}

			Privilege role;

			if (_positionToPrivilege.TryGetValue(position, out role))
			{
				return HasRole(role);
			}

			throw new ArgumentException("Unknown role position '" + position.ToString() + "'", "position");
		}

		#endregion

		public abstract int MaxNumberOfStaticRoles { get; }

		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		private static void VerifyCommonPrivilegeSupport()
		{
			// The flag is set before checking, so after one failure later calls skip the check. A
			// missing entry then throws KeyNotFoundException from the dictionary instead.
			if (_verifiedCommonPrivilegeSupport)
			{
				return;
			}
			_verifiedCommonPrivilegeSupport = true;

			string missingEntries = string.Empty;

			// Check privileges and entries.
			foreach (object o in Enum.GetValues(typeof(CommonPrivilege)))
			{
				// Check if the privilege is supported. If not, add it to the list.
				Privilege p;

				if (!CommonPrivilegeSupport.TryGetValue((CommonPrivilege)o, out p))
				{
					missingEntries += Enum.GetName(typeof(CommonPrivilege), o) + " ";
				}
			}

			if (!string.IsNullOrEmpty(missingEntries))
			{
				throw new InvalidOperationException("These CommonPrivileges are not handled by the application's derivation of PrivilegesBase:\n" + missingEntries);
			}
		}

		private static bool _verifiedCommonPrivilegeSupport;

		#region Dynamic privileges

		[SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "System.String.Format(System.String,System.Object,System.Object)"), SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "System.Int32.ToString(System.Int32)")]
		public void AddDynamicPrivilege(Privilege privilege)
		{
			foreach (Privilege checkPrivilege in _dynamicPrivileges)
			{
				if (checkPrivilege.Position == privilege.Position || checkPrivilege.Name == privilege.Name)
				{
					throw new InvalidOperationException("Already added privilege " + privilege.Name + " to dynamic list");
				}
			}

			Privilege existing;

			// AddToMaps is skipped only when the same name is already mapped at the same position,
			// as with a static privilege or another instance's dynamic one. A name or position
			// clash with a different pairing throws from AddToMaps.
			if (!(_nameToPrivilege.TryGetValue(privilege.Name, out existing) && existing.Position == privilege.Position))
			{
				AddToMaps(privilege);
			}
			_dynamicPrivileges.Add(privilege);
		}

		/// <summary>
		/// A privilege matching an entry in this instance's list by only name or only position
		/// throws before anything is removed.
		/// </summary>
		public void RemoveDynamicPrivilege(Privilege privilege)
		{
			Privilege found = null;

			foreach (Privilege checkPrivilege in _dynamicPrivileges)
			{
				if (checkPrivilege.Position == privilege.Position && checkPrivilege.Name == privilege.Name)
				{
					//found it. remove it from the list after the check
					found = checkPrivilege;
				}
				else if (checkPrivilege.Position == privilege.Position || checkPrivilege.Name == privilege.Name)
				{
					throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Privilege only sort of matches an existing one. existing:{0}({1}), test:{2}({3})", checkPrivilege.Name, checkPrivilege.Position, privilege.Name, privilege.Position));
				}
			}

			if (found != null)
			{
				_dynamicPrivileges.Remove(found);
			}

			// Runs even when this instance's list did not hold the privilege, and also removes
			// static privileges. The maps are shared, so the name and position stop resolving for
			// every instance.
			RemoveFromMaps(privilege);
		}

		[SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "System.String.Format(System.String,System.Object,System.Object,System.Object,System.Object)"), SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "System.Int32.ToString(System.Int32)")]
		public void OrInPrivileges(string privilegeList)
		{
			// Merges by OR and keeps the longer length. Current "0100" with incoming "101" gives
			// "1110". When the incoming string is longer, its fresh buffer becomes the new array.
			byte[] incomingPrivilegesBuffer = Encoding.UTF8.GetBytes(privilegeList);

			byte[] smaller, larger;

			if (_bytePrivileges.Length >= incomingPrivilegesBuffer.Length)
			{
				smaller = incomingPrivilegesBuffer;
				larger = _bytePrivileges;
			}
			else
			{
				smaller = _bytePrivileges;
				larger = incomingPrivilegesBuffer;
			}

			for (int i = 0; i < smaller.Length; i++)
			{
				if (smaller[i] == RoleSet)
				{
					larger[i] = (byte)RoleSet;
				}
			}

			_bytePrivileges = larger;
		}

		public void ClearDynamicPrivileges()
		{
			// Always removes index 0, because RemoveDynamicPrivilege shrinks the list. A foreach
			// here would throw on modification.
			while (_dynamicPrivileges.Count > 0)
			{
				RemoveDynamicPrivilege(_dynamicPrivileges[0]);
			}
		}

		#endregion Dynamic privileges

		#region Common Privilege Support

		/// <summary>
		/// Created on first use and shared across all derived types, which fill it with their
		/// mappings.
		/// </summary>
		protected static IDictionary<CommonPrivilege, Privilege> CommonPrivilegeSupport
		{
			get
			{
				if (_commonPrivilegeSupport == null)
				{
					_commonPrivilegeSupport = new Dictionary<CommonPrivilege, Privilege>();
				}

				return _commonPrivilegeSupport;
			}
		}

		private static IDictionary<CommonPrivilege, Privilege> _commonPrivilegeSupport;

		#endregion
	}
}
