/*
 * Parameterless ApplicationException subtype carrying no message or data of its own.
 */
#region using directives

using System;

#endregion

namespace TelveTro.Practice.Presentation.Main.Import;

class AbortImportException:ApplicationException
{
	public AbortImportException()
	{
	}
}
