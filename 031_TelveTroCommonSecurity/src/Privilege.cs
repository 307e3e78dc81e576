using System;
using System.Diagnostics.CodeAnalysis;

namespace TelveTro.Common.Security
{
	/// <summary>Defines privileges for use with the TelveTro.Common.Security.PrivilegesBase class.</summary>
	public class Privilege
	{
		/// <summary>
		/// Position is the index into the privilege character string. The negative positions of
		/// AlwaysGranted and AlwaysDenied never index it through HasRole.
		/// </summary>
		public Privilege(int position, string name)
		{
			_position = position;
			_name = name;
		}

		#region Static implicit casting

		/// <summary>
		/// Implicitly cast a Privilege object to a string. Returns Privilege.Name;
		/// </summary>
		/// <param name="p">The existing Privilege object.</param>
		/// <returns>A string.</returns>
		public static implicit operator string(Privilege p)
		{
			// Throws rather than returning null, so a null Privilege never quietly compares as a
			// name.
			if (p == null)
			{
				throw new ArgumentNullException("p", "Cannot convert null to string.");
			}

			return p.Name;
		}

		/// <summary>
		/// Implicitly cast a Privilege object to an integer. Returns Privilege.Position;
		/// </summary>
		public static implicit operator int(Privilege p)
		{
			// This conversion is how PrivilegesBase indexes its byte array, so a null role throws
			// ArgumentNullException there instead of reading index 0.
			if (p == null)
			{
				throw new ArgumentNullException("p", "Cannot convert null to int.");
			}

			return p.Position;
		}

		#endregion

		#region Private data

		private readonly int _position;
		private readonly string _name;

		#endregion

		#region Public properties

		/// <summary>Position in the collection of privileges.</summary>
		[SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int")]
		public int Position
		{
			get { return _position; }
		}

		/// <summary>Name of the privilege.</summary>
		public string Name
		{
			get { return _name; }
		}

		#endregion
	}
}
