// Stand-in for the nullable-annotation attribute [AllowNull] that the constraints put on parameters
// (not in .NET Framework 4.8): marks a parameter that may be null; it has no run-time effect.
using System;

namespace TelveTro.PracticeSchema.Server.TableModules.Constraints
{
	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field)]
	internal sealed class AllowNullAttribute : Attribute
	{
	}
}
