using System.Windows.Forms;

using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.CSConnectMui.Presentation;

namespace TelveTro.Common.CSConnectMui
{
	/// <summary>
	/// This interface describes the information to be supplied to CSConnect by
	/// each application. It is accessed by VB and C# clients, so there must be
	/// a common interface so VB can communicate correctly.
	/// </summary>
	public interface IApplicationInformation
	{
		/// <summary>
		/// This method returns the ApplicationBaseDirectory.
		/// To ensure consistency between installed possible locations for the
		/// ApplicationBaseDirectory, it is necessary to abstract the location.
		/// </summary>
		string ApplicationBaseDirectory
		{
			// Each application supplies its own base path, so update files are found wherever it
			// was installed.
			get;
		}

		/// <summary>
		/// This method returns the ApplicationModificationDirectory.
		/// To ensure consistency between installed possible locations for the
		/// ApplicationModificationDirectory, it is necessary to abstract the location.
		/// </summary>
		string ApplicationModificationDirectory
		{
			get;
		}

		/// <summary>
		/// This method returns the LicenseDirectory.
		/// </summary>
		string LicenseDirectory
		{
			// The licence folder and the extension below together determine where licence files
			// are placed and how they are named.
			get;
		}

		/// <summary>
		/// This method returns the license file extension.
		/// </summary>
		string LicenseExtension
		{
			get;
		}

		/// <summary>ConnectWorld</summary>
		int ConnectWorld{ get; }

		/// <summary>Jwt</summary>
		string Jwt { get; }
	}
}
