/*
 * Item collection that can be enumerated, indexed, searched, filtered, sorted and added to;
 * Restrict yields a further RDOItems.
 */
namespace TelveTro.Common.Office.Outlook {
	using System;
	using System.Collections;
	using System.Runtime.CompilerServices;

	/// <summary>Defines wrapper properties and methods for MSOutlook.RDOItems</summary>
	internal interface RDOItems : System.Collections.IEnumerable, System.IDisposable {
		int Count { get; }
		object RawTable { get; }
		RDOSession Session { get; }
		RDOMail Add(object Type);
		RDOMail GetFirst();
		RDOMail GetLast();
		RDOMail GetNext();
		RDOMail GetPrevious();
		RDOMail Item(object Index);
		/// <summary>
		/// Remove takes an int index, while Item accepts an index of any object type.
		/// </summary>
		void Remove(int Index, object DeleteFlags);
		MAPITable MAPITable { get; }
		RDOMail _Restore(object Index);
		RDOMail Find(string Filter);
		/// <summary>
		/// FindNext continues the search started by the preceding Find.
		/// </summary>
		RDOMail FindNext();
		RDOItems Restrict(string Filter);
		void Sort(object Property, object Descending);
	}
}
