/*
 * Carries a model plus an optional flag marking it as newly added.
 */
using System;
using TelveTro.Common.Models;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
	public class ModelEventArgs : EventArgs
	{
		public IModel Model { get; set; }
		public bool? IsAddNewModel { get; set; }
	}
}
