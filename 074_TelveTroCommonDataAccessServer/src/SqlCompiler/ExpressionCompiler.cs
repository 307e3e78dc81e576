/*
 * Signature for compiling a call form's arguments, with context and option symbols, into SQL
 * output.
 */
using TelveTro.Common.Collections;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.Common.DataAccess.Server.SqlCompiler
{
	public delegate ISqlGenerationResult CallFormCompiler(SingleList arguments, SqlGenerationContextBase context, params Symbol[] options);
}
