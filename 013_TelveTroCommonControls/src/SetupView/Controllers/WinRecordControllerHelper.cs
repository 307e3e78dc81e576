using System;
using System.Data;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Services;
using Microsoft.Practices.ObjectBuilder;

namespace TelveTro.Common.Controls.SetupView.Controllers
{
	/// <summary>
	/// Helper for integration with windows application framework for record controller
	/// </summary>
	public class WinRecordControllerHelper : Model.SetupView.Controllers.RecordControllerHelper
	{
		/// <summary>
		/// The work item holding the state.
		/// </summary>
		private WorkItem _workItem;

		/// <summary>
		/// Prepares controller for data being loaded
		/// </summary>
		public override void PrepareForDataBeingLoaded()
		{
			//check for contributing instance
			if (this.SearchResultsPresenter != null)
			{
				//register for cab data loaded event in search result presenter
				this.SearchResultsPresenter.CabDataLoaded += this.SearchResultsPresenter_CabDataLoaded;
			}
		}

		/// <summary>
		/// SearchResultsPresenter dependency for controller
		/// </summary>
		[Microsoft.Practices.ObjectBuilder.Dependency(Name = "ItemNames.SetupView.SearchResultsPresenter", NotPresentBehavior = NotPresentBehavior.ReturnNull)]
		public SearchResultsControl.SearchResultsPresenter SearchResultsPresenter { get; set; }

		/// <summary>
		/// Searchresultspresenter wrapper method on cab data loaded event
		/// </summary>
		/// <param name="sender">event sender</param>
		/// <param name="e">nullable event args</param>
		private void SearchResultsPresenter_CabDataLoaded(object sender, DataEventNullableArgs<object> e)
		{
			//use the RecordController call to do the actual work
			this.ActionDataHasBeenLoaded(e.Data);

			//remove registration for cab data loaded event in search result presenter as its done its job
			this.SearchResultsPresenter.CabDataLoaded -= this.SearchResultsPresenter_CabDataLoaded;
		}

		/// <summary>
		/// Gets or sets a value indicating if edit mode should automatically resume after the next save operation.
		/// </summary>
		public override bool ResumeEditModeAfterNextSave
		{
			get
			{
				var result = false;

				// A missing key, or a value that is not a bool, reads as false.
				var flagValue = this._workItem.State["topic://SearchResultsControl/resumeeditmodeafternextsave"];
				if (flagValue is bool)
				{
					result = (bool)flagValue;
				}

				return result;
			}
			set
			{
				// False removes the key rather than storing false. Both read back as false, so the
				// key exists only while the flag is on.
				if (value)
				{
					this._workItem.State["topic://SearchResultsControl/resumeeditmodeafternextsave"] = true;
				}
				else
				{
					this._workItem.State.Remove("topic://SearchResultsControl/resumeeditmodeafternextsave");
				}
			}
		}

		/// <summary>
		/// Gets or sets the work item.
		/// </summary>
		/// <value>The work item.</value>
		[ServiceDependency]
		public WorkItem WorkItem
		{
			get
			{
				return this._workItem;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}

				this._workItem = value;
				// Every assignment adds another Activated handler. Assigning twice makes each
				// activation prepare twice, and an earlier work item stays subscribed.
				this._workItem.Activated += this.WorkItemActivated;
			}
		}

		/// <summary>
		/// Works the item activated.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void WorkItemActivated(object sender, EventArgs e)
		{
			// Each activation subscribes to CabDataLoaded again. The handler removes itself after
			// the first load, so there is one load per activation.
			this.PrepareForDataBeingLoaded();
		}

		/// <summary>
		/// Gets the search results model.
		/// </summary>
		/// <value>The search results model.</value>
		public override Model.SetupView.SearchResultsControl.ISearchResultsModel SearchResultsModel
		{
			get
			{
				var searchResults = this._workItem.State["topic://SearchResultsControl/searchresultsmodel"] as Model.SetupView.SearchResultsControl.ISearchResultsModel;
				if (searchResults == null)
				{
					// This throws rather than returning null, so callers never see a missing
					// model.
					throw new StateException("An ISearchResultsModel is required to be in State for the automatic add mode feature to work.");
				}
				return searchResults;
			}
		}

		/// <summary>
		/// Gets a value indicating if the setup screen should perpetually remain in edit mode, even if it is updated by the SearchResultsControl.
		/// </summary>
		public override bool PerpetualEditMode
		{
			get
			{
				var result = false;

				// This uses the same rule as ResumeEditModeAfterNextSave: anything but a stored
				// bool reads as false.
				var flagValue = this._workItem.State["topic://SearchResultsControl/perpetualeditmode"];
				if (flagValue is bool)
				{
					result = (bool)flagValue;
				}

				return result;
			}
		}

		/// <summary>
		/// Gets a value indicating if the setup screen should perpetually remain in add mode, even if it is updated by the SearchResultsControl.
		/// </summary>
		public override bool PerpetualAddMode
		{
			get
			{
				var result = false;

				var flagValue = this._workItem.State["topic://SearchResultsControl/perpetualaddmode"];
				if (flagValue is bool)
				{
					result = (bool)flagValue;
				}

				return result;
			}
		}

		/// <summary>
		/// The current record datarow object.
		/// </summary>
		public override DataRow CurrentDataRow
		{
			// This returns null when no DataRow is stored under the key.
			get { return this.WorkItem.State["topic://SetupViews/currentdatarow"] as DataRow; }
		}
	}
}
