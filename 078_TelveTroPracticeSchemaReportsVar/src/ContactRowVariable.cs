/*
 * Resolves report variables that step from a contact row to one of its address, email or phone
 * rows, expressing each step as a ChildTableLink attached to the contact's own link.
 * BuildChildTableLink checks the parameters, builds the contact link, then dispatches on the
 * variable name to one of two BuildContactDataJoin overloads. The primary and mailing forms join
 * on the contact key plus a type key column held on the contact row. The typed forms join on the
 * contact key alone and filter through a SQL subquery. Both store the new link in the parent's
 * Children map, so a repeated reference reuses it.
 */
using System;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Resources.Reports;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	[CustomVariable("Mailing Address")]
	[CustomVariable("Primary Address")]
	[CustomVariable("Primary Email")]
	[CustomVariable("Primary Phone")]
	[CustomVariable("Address Type")]
	[CustomVariable("Email Type")]
	[CustomVariable("Phone Type")]
	[VariableTypeDefinition(false, typeof(RowVariable))]
	[VariableTypeDefinition(false, typeof(RowVariable), typeof(StringParameter))]
	[VariableTypeDefinition(false, typeof(RowVariable), typeof(StringInQuotes))]
	public class ContactRowVariable : RowVariable
	{
		public ContactRowVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula) : base(variableDefinition, parameters, containingFormula)
		{
		}

		public override ChildTableLink BuildChildTableLink()
		{
			// A quoted second parameter matches a declared signature, but it is rejected here with
			// a dedicated obsolete-form message instead of the generic parameter error.
			if (Parameters.Length == 2 && Parameters[1] is StringInQuotes)
			{
				throw PracticeVariable.GetNotSupportedException(VariableStrings.ErrorFormat_Variable_ParameterObsoleteStringInQuotes, this);
			}

			var contactVariable = Parameters.Length >= 1 ? Parameters[0] as RowVariable : null;
			var typeParameter = Parameters.Length == 2 ? Parameters[1] as StringParameter : null;

			// This reads as (typeParameter == null) == (name ends with " Type"): the three Type
			// variables must have the text parameter and the other four must not. So "Primary
			// Email" given a type, or "Phone Type" without one, both throw.
			if (contactVariable == null || typeParameter == null == VariableName.EndsWith(" Type", StringComparison.Ordinal))
			{
				throw new ParameterNotSupportedException(this);
			}

			string typeParam = typeParameter == null ? null : typeParameter.Text;
			// The contact's own link is built first because every join below hangs off it as a
			// child.
			var contactTable = contactVariable.BuildChildTableLink();

			switch (VariableName)
			{
				case "Mailing Address":
					// Passing false makes the alias suffix __Mailing, while the parent-side key
					// column is the mailing address type key.
					return BuildContactDataJoin(contactTable, false, "mailing__contact_address_type_KEY", "Contact_Address", ContactAddressEntity.ContactKey, ContactAddressEntity.ContactAddressTypeKey);

				case "Primary Address":
					return BuildContactDataJoin(contactTable, true, "primary__contact_address_type_KEY", "Contact_Address", ContactAddressEntity.ContactKey, ContactAddressEntity.ContactAddressTypeKey);

				case "Primary Email":
					return BuildContactDataJoin(contactTable, true, "primary__contact_email_type_KEY", "Contact_Email", ContactEmailEntity.ContactKey, ContactEmailEntity.ContactEmailTypeKey);

				case "Primary Phone":
					return BuildContactDataJoin(contactTable, true, "primary__contact_phone_type_KEY", "Contact_Phone", ContactPhoneEntity.ContactKey, ContactPhoneEntity.ContactPhoneTypeKey);

				case "Address Type":
					// typeParam is non-null here because the check above requires it for names
					// ending in " Type".
					int addressTypeKeyValue = PracticeVariable.GetTypeKeyFromEnumValue<ContactAddressType>(this, typeParam);
					return BuildContactDataJoin(contactTable, "Contact_Address_Type", ContactAddressTypeEntity.ContactAddressTypeKey, addressTypeKeyValue, typeParam, "Contact_Address", ContactAddressEntity.ContactKey, ContactAddressEntity.ContactAddressTypeKey);

				case "Email Type":
					int emailTypeKeyValue = PracticeVariable.GetTypeKeyFromEnumValue<ContactEmailType>(this, typeParam);
					return BuildContactDataJoin(contactTable, "Contact_Email_Type", ContactEmailTypeEntity.ContactEmailTypeKey, emailTypeKeyValue, typeParam, "Contact_Email", ContactEmailEntity.ContactKey, ContactEmailEntity.ContactEmailTypeKey);

				case "Phone Type":
					int phoneTypeKeyValue = PracticeVariable.GetTypeKeyFromEnumValue<ContactPhoneType>(this, typeParam);
					return BuildContactDataJoin(contactTable, "Contact_Phone_Type", ContactPhoneTypeEntity.ContactPhoneTypeKey, phoneTypeKeyValue, typeParam, "Contact_Phone", ContactPhoneEntity.ContactKey, ContactPhoneEntity.ContactPhoneTypeKey);
			}

			throw new VariableNotSupportedException(this);
		}

		/// <summary>
		/// Joins on two columns: contact_KEY and the named type key column on the contact row,
		/// matched against the child's contact key and type key. Each contact therefore reaches
		/// only the child rows whose type equals the one its row designates.
		/// </summary>
		private static ChildTableLink BuildContactDataJoin(ChildTableLink parentTable, bool isPrimary, string typeKeyField, string childTableName, string childContactKeyField, string childTypeKeyField)
		{
			string type = isPrimary ? "__Primary" : "__Mailing";
			string tableAlias = RowVariable.GetChildTableAlias(parentTable, childTableName + type, null);
			// Children is keyed by the lowercased alias, so a second reference to the same join
			// returns the existing link instead of adding another.
			string mapKey = InvariantCulture.ToLower(tableAlias);

			if (parentTable.Children[mapKey] is not ChildTableLink childTable)
			{
				childTable = new ChildTableLink
				{
					ChildColumns = [childContactKeyField, childTypeKeyField],
					ParentColumns = ["contact_KEY", typeKeyField],
					TableAlias = tableAlias,
					TableName = childTableName,
				};

				parentTable.Children[mapKey] = childTable;
			}

			return childTable;
		}

		/// <summary>
		/// Joins on contact_KEY only. The type restriction lives in TableSelect, a subquery that
		/// keeps just the child rows whose type key equals typeKeyValue.
		/// </summary>
		private static ChildTableLink BuildContactDataJoin(ChildTableLink parentTable, string typeTableName, string typeKeyField, int typeKeyValue, string typeParam, string childTableName, string childContactKeyField, string childTypeKeyField)
		{
			// The raw type text goes into the alias, so each distinct type parameter gets its own
			// join; a parameter X on Contact_Email passes Contact_Email__X to GetChildTableAlias.
			string type = "__" + typeParam;
			string tableAlias = RowVariable.GetChildTableAlias(parentTable, childTableName + type, null);
			string mapKey = InvariantCulture.ToLower(tableAlias);

			if (parentTable.Children[mapKey] is not ChildTableLink childTable)
			{
				// These bracketed names, such as [Contact__Contact_Email__X] and
				// [Contact__Contact_Email_Type__X], alias the child and type tables inside the
				// subquery.
				string aliasedChildTableName = StringFormatter.Format("[Contact__{0}{1}]", childTableName, type);
				string aliasedTypeTableName = StringFormatter.Format("[Contact__{0}{1}]", typeTableName, type);

				childTable = new ChildTableLink
				{
					ChildColumn = childContactKeyField,
					ParentColumn = "contact_KEY",
					TableAlias = tableAlias,
					TableName = childTableName,
					TableSelect = InvariantCulture.Format(@"
select 
	{1}.* 
from 
	dbo.{0} as {1} 
inner join 
	dbo.{3} as {4} 
on 
	{4}.{5} = {1}.{2} 
where 
	{4}.{5} = {6}",
				childTableName, aliasedChildTableName, childTypeKeyField, typeTableName, aliasedTypeTableName, typeKeyField, typeKeyValue),
				};

				parentTable.Children[mapKey] = childTable;
			}

			return childTable;
		}
	}
}
