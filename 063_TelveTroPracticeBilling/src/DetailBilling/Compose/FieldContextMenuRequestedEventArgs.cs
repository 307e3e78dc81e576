/*
 * Carries the data for a request to show a context menu for a document field: the field the menu
 * is for and the point at which to show it. The constructor fixes both values and they are exposed
 * read-only; neither argument is checked, so a null field is stored as given.
 */
using System;

using TelveTro.Practice.Presentation.View;
using System.Drawing;

namespace TelveTro.Practice.Billing.DetailBilling.Compose
{

	//----------------------------------------------------------------------------
	internal class FieldContextMenuRequestedEventArgs : EventArgs
	{
		//----------------------------------------------------------------------------
		private readonly DocumentField _field;
		private readonly Point _contextMenuLocation;

		//----------------------------------------------------------------------------
		public DocumentField Field
		{
			get { return _field; }
		}

		//----------------------------------------------------------------------------
		public Point ContextMenuLocation
		{
			get { return _contextMenuLocation; }
		}

		//----------------------------------------------------------------------------
		public FieldContextMenuRequestedEventArgs(DocumentField field, Point contextMenuLocation)
		{
			_field = field;
			_contextMenuLocation = contextMenuLocation;
		}
	}

}
