/*
 * Holds a reference to the credit card view, assigned from outside through
 * CreditCardProcessingView; the view calls LoadData with its data set when the control loads.
 */
using System.Data;

namespace TelveTro.Common.Controls.CreditCardProcessing
{
	public class CreditCardProcessingPresenter
	{
		#region Constructors

		private ICreditCardProcessing _creditCardProcessingView;

		public CreditCardProcessingPresenter()
		{

		}

		#endregion

		#region Properties

		public ICreditCardProcessing CreditCardProcessingView
		{
			get { return this._creditCardProcessingView; }
			set { this._creditCardProcessingView = value; }
		}

		#endregion

		#region Functions

		public void LoadData(DataSet dsCreditCard)
		{

		}

		#endregion
	}
}
