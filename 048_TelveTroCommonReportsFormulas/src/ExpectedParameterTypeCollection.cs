using System.Collections;

namespace TelveTro.Common.Reports.Formulas
{
	/// <summary>
	/// Read-only list of types a formula argument may take; null entries are skipped when testing.
	/// </summary>
	public class ExpectedParameterTypeCollection : ReadOnlyCollectionBase
	{
		public ExpectedParameterTypeCollection(ArrayList expectedTypes)
		{
			if (expectedTypes == null)
				throw new System.ArgumentNullException("expectedTypes");

			foreach (System.Type expectedType in expectedTypes)
				InnerList.Add(expectedType);
		}

		public ExpectedParameterTypeCollection(System.Type[] expectedTypes)
		{
			if (expectedTypes == null)
				throw new System.ArgumentNullException("expectedTypes");

			// Null elements are kept in the list and skipped later rather than rejected here.
			InnerList.AddRange(expectedTypes);
		}

		/// <summary>
		/// Return whether the type is one of those expected
		/// </summary>
		/// <param name="type">type to test</param>
		/// <returns>whether the type is one of those expected</returns>
		public bool IsTypeExpected(System.Type type)
		{
            for (int i = 0; i < InnerList.Count; i++)
            {
                var expectedType = (System.Type)InnerList[i];
                if (expectedType == null)
                    continue;
                if (expectedType.IsInterface)
				{
					// Interfaces are matched only if the tested type implements them directly or
					// by inheritance; an interface type passed in itself does not match its own
					// interface entry.
					foreach (System.Type implType in type.GetInterfaces())
					{
						if (implType == expectedType)
							return true;
					}
				}
				else
				{
					// Exact type or a subclass of it is accepted; a null type argument throws.
					if (expectedType == type || type.IsSubclassOf(expectedType))
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Return whether the type is one of those expected of a class which is
		/// a subclass of one of the expected types.
		/// </summary>
		/// <param name="type">type to test</param>
		/// <returns>whether the type is one of those expected</returns>
		public bool IsTypeOrDerivedTypeExpected(System.Type type)
		{
            for (int i = 0; i < InnerList.Count; i++)
            {
                var expectedType = (System.Type)InnerList[i];
                if (expectedType == null)
                    continue;
				if (expectedType.IsInterface)
				{
					foreach (System.Type implType in type.GetInterfaces())
					{
						if (implType == expectedType)
							return true;
					}
				}
				else
				{
					// Also accepts a base class of an expected type, e.g. expected Int32Value
					// accepts a ValueBase argument that may hold one at run time.
					if (expectedType == type || type.IsSubclassOf(expectedType) || expectedType.IsSubclassOf(type))
						return true;
				}
			}
			return false;
		}
	}
}
