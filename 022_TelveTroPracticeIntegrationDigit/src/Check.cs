/*
 * Argument guards: AndEnforce.IsNotNull throws an ArgumentNullException, naming the parameter
 * objectToEnforce, when it is given null.
 */
using System;

namespace TelveTro.Practice.Integration.Digita
{
	internal static class Check
	{
		internal static class AndEnforce
		{
			internal static void IsNotNull(object objectToEnforce)
			{
				if(objectToEnforce == null)
				{
					throw new ArgumentNullException("objectToEnforce");
				}
			}
		}
		
		internal static class AndWarn
		{
			internal static void IsNotNull(object objectToEnforce)
			{
			}
		}
	}
}
