/*
 * Defines a fixed set of named kinds for formula details, each a shared instance keyed by a
 * string, and sorts those keys into condition kinds. Equality and hashing go by the key alone, so
 * a subclass built with the protected copy constructor compares equal to the static instance whose
 * key it copies.
 */
using System;

namespace TelveTro.Common.Reports.Formulas
{
	public class DetailsType
	{
		public const string TextKey = "Text";
		public const string PrintConditionKey = "PrintCondition";
		public const string OverdraftConditionKey = "OverdraftCondition";
		public const string TextConditionKey = "TextCondition";
		public const string RowTextConditionKey = "RowTextCondition";
		public const string EvaluationConditionKey = "EvaluationCondition";

		public static readonly DetailsType Text = new DetailsType(TextKey);
		
		public static readonly DetailsType PrintCondition = new DetailsType(PrintConditionKey);

		public static readonly DetailsType OverdraftCondition = new DetailsType(OverdraftConditionKey);
		
		public static readonly DetailsType TextCondition = new DetailsType(TextConditionKey);
		
		public static readonly DetailsType RowTextCondition = new DetailsType(RowTextConditionKey);

		public static readonly DetailsType EvaluationCondition = new DetailsType(EvaluationConditionKey);

		private readonly string key;
		public string Key
		{
			get{return key;}
		}

		public virtual bool IsConditionType
		{
			// Every text condition also counts as a condition through IsTextConditionType, so Text
			// is the only predefined key for which the base rule yields false.
			get{return (Key == PrintConditionKey) || 
				  (Key == EvaluationConditionKey) || 
				  (Key == OverdraftConditionKey) || IsTextConditionType;}
		}

		public virtual bool IsTextConditionType
		{
			get{return (Key == RowTextConditionKey) || 
					(Key == TextConditionKey);}
		}

		protected DetailsType(string detailsTypeKey)
		{
			// Rejecting null here means Key, Equals and GetHashCode never see a null key.
			if (detailsTypeKey == null)
				throw new ArgumentNullException("detailsTypeKey");
			key = detailsTypeKey;
		}

		/// <summary>
		/// Only the key is copied, so the new object equals its source.
		/// </summary>
		protected DetailsType(DetailsType detailsType) : this(detailsType.Key)
		{
		}

		/// <summary>
		/// Equals
		/// </summary>
		///<param name="obj">The object to test.</param>
		/// <returns>True if this is the same details type.  Otherwise, false.</returns>
		public override bool Equals(object obj)
		{
			DetailsType tester = obj as DetailsType;
			if (tester == null)
				return false;
			// String equality is ordinal and case-sensitive: a key of "printcondition" does not
			// equal PrintCondition.
			return Key == tester.key;
		}

		/// <summary>
		/// Return the hashcode.
		/// </summary>
		/// <returns>A identifying tag for this object.</returns>
		public override int GetHashCode()
		{
			// The hash comes from the same key Equals compares, so equal instances land in the
			// same hash bucket.
			return Key.GetHashCode();
		}
	}
}
