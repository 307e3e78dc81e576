/*
 * Owns the list of staff tiles for the screen and rebuilds it from a DataTable, carrying each
 * staff member's sort setting across reloads and choosing the tile size from a set of staff keys.
 * Tiles report state changes through OnStaffModelPropertyChanged, which re-raises them as
 * StaffModelPropertyChanged with the old value and the tile. UpdateQualifiedStatus pushes the
 * qualified flag onto every tile.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using TelveTro.Common;
using TelveTro.PracticeSchema;
using Infragistics.Win.Misc;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
	public class TileViewModel : INotifyPropertyChanged
	{
		private readonly IDataService _dataService;
		private readonly BindingList<StaffTileModel> _staffModels;

		public event EventHandler<StaffModelPropertyChangedEventArgs> StaffModelPropertyChanged;

		public TileColorManager TileColorManager { get; private set; }

		public TileViewModel([NotNull] IDataService dataService, [CanBeNull] TileColorManager tileColorManager)
		{
			TileColorManager = tileColorManager;
			_dataService = dataService;
			_staffModels = new BindingList<StaffTileModel>();
		}

	    public IDataService DataService => _dataService;

	    [NotNull]
	    public BindingList<StaffTileModel> StaffModels => _staffModels;

		[CanBeNull]
		public StaffTileModel GetStaff([NotNull] string staffDescription)
		{
			// Uses a culture-aware comparison with default options, so case still matters; returns
			// the first match or null.
			return StaffModels
				.Where(staffTileModel => Formatter.CurrentCulture.CompareInfo.Compare(staffTileModel.Description, staffDescription) == 0)
				.FirstOrDefault();
		}

		public void MergeStaffModels([NotNull] DataTable dataTable)
		{
			// An empty key set leaves every tile at Normal size.
			MergeStaffModels(dataTable, Enumerable.Empty<int>());
		}

		public void MergeStaffModels([NotNull] DataTable dataTable, IEnumerable<int> largeStateStaffKeys)
		{
			// Tiles are built with the qualified flag set to false.
			MergeStaffModels(dataTable, false, largeStateStaffKeys);
		}

		public void MergeStaffModels([NotNull] DataTable dataTable, bool isQualifiedStaff, IEnumerable<int> largeStateStaffKeys)
		{
			BindingList<StaffTileModel> updatedModels = new BindingList<StaffTileModel>();

			// The new list is built completely first, so StaffModels is replaced in a single
			// Clear-and-add pass.
			foreach (StaffTileModel staffModel in AssignmentsData.CreateStaffTileModels(this, dataTable, isQualifiedStaff))
			{
				foreach (StaffTileModel existingModel in StaffModels)
				{
					if (staffModel.StaffKey == existingModel.StaffKey)
					{
						staffModel.ItemSort = existingModel.ItemSort;
						break;
					}
				}

				// Setting Large on a new tile, which starts out Normal, raises
				// StaffModelPropertyChanged once that tile's Parent is set; setting Normal on it
				// raises nothing.
				if (largeStateStaffKeys.Contains(staffModel.StaffKey))
				{
					staffModel.StaffTileModelState = TileState.Large;
				}
				else
				{
					staffModel.StaffTileModelState = TileState.Normal;
				}

				updatedModels.Add(staffModel);
			}

			// Subscribers to StaffModels see one Reset and then one ItemAdded for each tile.
			StaffModels.Clear();
			foreach (StaffTileModel updatedModel in updatedModels)
			{
				StaffModels.Add(updatedModel);
			}
		}

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		public void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		internal void OnStaffModelPropertyChanged(string propertyName, object oldValue, StaffTileModel model)
		{
			if (StaffModelPropertyChanged != null)
			{
				StaffModelPropertyChanged(this, new StaffModelPropertyChangedEventArgs(propertyName, oldValue, model));
			}
		}
		#endregion //INotifyPropertyChanged Members

		internal void UpdateQualifiedStatus([NotNull] IEnumerable<int> qualifiedStaffKeys)
		{
			// Duplicate keys collapse in the set, and each tile's setter raises events only when
			// its flag actually changes.
			var qualified = new HashSet<int>(qualifiedStaffKeys);
			foreach (var staffModel in StaffModels)
			{
				staffModel.IsQualifiedStaff = qualified.Contains(staffModel.StaffKey);
			}
		}
    }
}
