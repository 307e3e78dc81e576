namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines wrapper properties and methods for MSOutlook.ItemProperty</summary>
	public interface ItemProperty : Common {
		/// <summary>Gets or sets the formula for a computed property.</summary>
		string Formula { get; set; }
		/// <summary>Returns the name of the custom property as a string value.</summary>
		string Name { get; }
		/// <summary>Returns or sets a user-defined OlUserPropertyType value that indicates whether the value for the property is a string, a Boolean, numeric, date, or time value.</summary>
		OlUserPropertyType Type { get; }
		/// <summary>Returns the validation formula for a user-defined custom field as an expression containing standard Microsoft Visual Basic for Applications (VBA) expression and operators.</summary>
		string ValidationFormula { get; }
		/// <summary>Returns the text statement that explains the meaning of a validation formula for a user-defined custom field.</summary>
		string ValidationText { get; }
		/// <summary>Gets or sets the value of a user-defined item field.</summary>
		object Value { get; set; }
		/// <summary>Deletes the property from the items collection.</summary>
		void Delete();
		/// <summary>Indicates whether this property is user-defined or of OlUserPropertyType.olOutlookInternal.</summary>
		bool IsUserProperty { get; }
	}
}
