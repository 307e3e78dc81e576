/*
 * Event arguments wrapping a single PropChangeInfo, which is passed to the constructor and exposed
 * through a read-only property; the field is never reassigned after construction.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Infragistics.Shared;

namespace TelveTro.Common.Controls.Grid
{
// ReSharper disable once ClassCanBeSealed.Global
[SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
public class SubObjectPropertyChangedEventArgs : EventArgs {
		private PropChangeInfo _propChangeInfo;
		public SubObjectPropertyChangedEventArgs(PropChangeInfo propChangeInfo) {
			_propChangeInfo = propChangeInfo;
		}
		public PropChangeInfo PropChangeInfo {
			get { return _propChangeInfo; }
		}
	}

}
