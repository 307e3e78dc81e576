/*
 * Event data naming the document field that was selected; the constructor sets the field once in a
 * readonly field, and null is passed through unchecked.
 */
using System;

using TelveTro.Practice.Presentation.View;

namespace TelveTro.Practice.Billing.DetailBilling.Compose
{

	//----------------------------------------------------------------------------
	internal class FieldSelectedEventArgs : EventArgs
	{
		//----------------------------------------------------------------------------
		private readonly DocumentField _field;

		//----------------------------------------------------------------------------
		public DocumentField Field
		{
			get { return _field; }
		}

		//----------------------------------------------------------------------------
		public FieldSelectedEventArgs(DocumentField field)
		{
			_field = field;
		}
	}

}
