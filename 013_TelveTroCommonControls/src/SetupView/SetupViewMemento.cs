/*
 * Holds a setup view's saved state in read-only fields: the work item type, which goes to
 * CommonMemento, plus a key, the active smart part name and a filter memento.
 */
using System;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common.Controls.Filters;

namespace TelveTro.Common.Controls.SetupView {
	public class SetupViewMemento : CommonMemento {
		#region Ctor/Dtor
		public SetupViewMemento(Type workItemType, object key, string activeSmartPartName, FilterMemento filterMemento)
			: base(workItemType){
			_key = key;
			_activeSmartPartName = activeSmartPartName;
			_filterMemento = filterMemento;
		}

		/// <summary>
		/// Copies references only, so the copy shares the same key and filter memento objects with
		/// the source.
		/// </summary>
		public SetupViewMemento(SetupViewMemento setupViewMemento)
			: this(setupViewMemento.WorkItemType, setupViewMemento.Key, setupViewMemento.SmartPartName, setupViewMemento.FilterMemento) { }
		#endregion
		#region Properties
		public object Key {
			get { return _key; }
		}
		public string SmartPartName {
			get { return _activeSmartPartName; }
		}
		public FilterMemento FilterMemento {
			get { return _filterMemento; }
		}
		#endregion

		#region Private members
		#region Fields
		private readonly object _key;
		private readonly string _activeSmartPartName;
		private readonly FilterMemento _filterMemento;
		#endregion
		#endregion

	}
}
