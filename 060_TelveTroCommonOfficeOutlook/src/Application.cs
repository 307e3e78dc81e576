namespace TelveTro.Common.Office.Outlook {

	/// <summary>Defines wrapper properties and methods for MSOutlook.Application</summary>
	[ComProgIdAttribute("Outlook.Application")]
	internal interface Application : Common, ApplicationEvents {
		/// <summary>Returns the topmost explorer on the desktop.</summary>
		Explorer ActiveExplorer();
		/// <summary>Returns the collection of open explorers.</summary>
		Explorers Explorers { get; }
		/// <summary>Returns the name of the application.</summary>
		string Name { get; }
		/// <summary>Returns the version of the application.</summary>
		string Version { get; }
		/// <summary>Creates and returns a new Outlook item.</summary>
		object CreateItem(OlItemType ItemType);
		/// <summary>Creates a new Outlook item from a template.</summary>
		object CreateItemFromTemplate(string TemplatePath, object InFolder);
		/// <summary>Creates an automation object of the specified class.</summary>
		object CreateObject(string ObjectName);
		/// <summary>Returns the name space of the given type.</summary>
		NameSpace GetNamespace(string Type);
		/// <summary>Closes the application.</summary>
		void Quit();
	}
}
