/*
 * Two values telling a file path from a directory path.
 */
using System.IO;
using System.Windows.Forms;


namespace TelveTro.Practice.Presentation.File
{
	#region enum PathType
	internal enum PathType : int
	{
		File = 0,
		Directory = 1,
	};
	#endregion
}
