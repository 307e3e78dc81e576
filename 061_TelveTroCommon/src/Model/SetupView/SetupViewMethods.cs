using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;

namespace TelveTro.Common.Model.SetupView
{
	public static class SetupViewMethods
	{
		#region Triad Names
		#region SetupViewTriad Enum

		/// <summary>
		/// The named parts of a setup screen; each maps to model, view, presenter and workspace
		/// names in TriadNames.
		/// </summary>
		public enum SetupViewTriad
		{
			SearchFilter,
			SearchResults,
			ItemDetail,
			AddEditDelete,
			EnterCancel
		}
		#endregion

		#region private

		/// <summary>
		/// These names are keys shared with the parts that register and look up each triad, so
		/// changing a string breaks that lookup.
		/// </summary>
		private static readonly Dictionary<SetupViewTriad, ViewMethods.TriadNameBlock> _triadNames = new Dictionary<SetupViewTriad, ViewMethods.TriadNameBlock>
		{
			{SetupViewTriad.SearchFilter, new ViewMethods.TriadNameBlock
			{
				ModelName = "topic://SearchFilterControl/searchfiltermodel",
				ViewName = "topic://SearchFilterControl/searchfilterview",
				PresenterName = "ItemNames.SetupView.SearchFilterPresenter",
				WorkspaceName = "_searchFilterWorkspace"
			}
			},
			{SetupViewTriad.SearchResults, new ViewMethods.TriadNameBlock
			{
				ModelName = "topic://SearchResultsControl/searchresultsmodel",
				ViewName = "topic://SearchResultsControl/searchresultsview",
				PresenterName = "ItemNames.SetupView.SearchResultsPresenter",
				WorkspaceName = "_searchResultsWorkspace"
			}
			},
			{SetupViewTriad.ItemDetail, new ViewMethods.TriadNameBlock
			{
				ModelName = "topic://SearchResultsControl/itemdetailmodel",
				ViewName = "topic://SearchResultsControl/itemdetailview",
				PresenterName = ViewMethods.GetPresenterKey("ItemDetailControl"),
				WorkspaceName = "_detailWorkspace"
			}
			},
			{SetupViewTriad.EnterCancel, new ViewMethods.TriadNameBlock
			{
				ModelName = "topic://SearchResultsControl/entercancelmodel",
				ViewName = "topic://SearchResultsControl/entercancelview",
				PresenterName = "ItemNames.SetupView.EnterCancelPresenter",
				WorkspaceName = "_enterCancelWorkspace"
			}
			},
			{SetupViewTriad.AddEditDelete, new ViewMethods.TriadNameBlock
			{
				ModelName = "topic://SearchResultsControl/AddEditDeletemodel",
				ViewName = "topic://SearchResultsControl/AddEditDeleteview",
				PresenterName = "ItemNames.SetupView.AddEditDeletePresenter",
				WorkspaceName = "_addEditDeleteWorkspace"
			}
			}
		};
		#endregion

		public static Dictionary<SetupViewTriad, ViewMethods.TriadNameBlock> TriadNames => _triadNames;
		#endregion

		/// <summary>
		/// Dress with FillSchema(<see cref="DataSet"/>, <seealso cref="IWorkItemReference"/>)
		/// A common way of the presenter filling the uber data set is to call MODEL.FillSchema(), which will decorate that method with the Filler attribute.
		/// The Filler attribute will be consumed by the CommonEventDirector by searching for any registered IWorkItemReferences and invoking the method.
		/// The downside is that all work item references will see the event, so if only one specific work item reference is in context, other instances will invoke the method and will be seen as a duplication.
		/// To prevent duplication, the presenter, in addition to FillSchema(), can dress FillSchema() with attribute Consumer("Fill schema", PublicationScope.WorkItem).
		/// The method then becomes a subscriber to an event that is only seen by the workitem.
		/// Then at that point, the presenter can invoke the method in response to its own event by calling SetupViewMethods.InvokeFillSchema(ds, this).
		/// InvokeFillSchema() will search the current type for either FillSchema(DataSet, IWorkItemReference) or FillSchema(DataSet)
		/// </summary>
		/// <typeparam name="TModel">Concrete model type</typeparam>
		/// <param name="uberDataSet">The uber data set (or subset)</param>
		/// <param name="workItemReference">The current workitem reference</param>
		public static void InvokeFillSchema<TModel>(DataSet uberDataSet, object workItemReference) where TModel: ModelBase
		{
			// Only static FillSchema methods are invoked; instance methods are ignored.
			var modelType = typeof(TModel);

			//use the first definition found
			var method = FindFillSchema(modelType, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public, workItemReference);

			// The first search finds public methods but not inherited statics, so a second
			// search flattens the hierarchy. Among overloads, the one with the most suppliable
			// parameters is chosen.
			if (method == null || !method.IsStatic)
			{
				// get inherited static methods too
				method = FindFillSchema(
					modelType,
					BindingFlags.Static
					| BindingFlags.Public
					| BindingFlags.FlattenHierarchy,
					workItemReference
				);

				if (method == null || !method.IsStatic)
				{
					return;
				}
			}

			var parameters = new List<object>();
			var methodParameterInfos = method.GetParameters();
			// Each parameter must be a DataSet or accept the work item reference; any other
			// parameter type skips the call entirely.
			foreach (var parameterInfo in methodParameterInfos)
			{
				if (parameterInfo.ParameterType == typeof(DataSet))
				{
					parameters.Add(uberDataSet);
				}
				else if ((workItemReference != null) && parameterInfo.ParameterType.IsAssignableFrom(workItemReference.GetType()))
				{
					parameters.Add(workItemReference);
				}
				else
				{
					return;
				}
			}

			// A parameterless FillSchema is never invoked.
			if (parameters.Count == 0)
			{
				return;
			}

			var parameterArray = parameters.ToArray();
			method.Invoke(
				null,
				parameterArray
			);
		}

		/// <summary>
		/// Writes all pending changes of the entity's table in the data set back through a data
		/// adapter.
		/// </summary>
		public static void DefaultSave(ICommonDataService dataService, DataSet dataSet, CommonEntityBase entityInstance)
		{
			dataService.CreateDataAdapter(dataSet, entityInstance.TableName).Update(dataSet);
		}

		private static MethodInfo FindFillSchema(Type modelType, BindingFlags bindingFlags, object workItemReference)
		{
			return modelType.GetMethods(bindingFlags)
				.Where(m => m.Name == "FillSchema" && m.IsStatic)
				.OrderByDescending(m => m.GetParameters().Length)
				.FirstOrDefault(m => m.GetParameters().Length > 0
					&& m.GetParameters().All(p => p.ParameterType == typeof(DataSet)
						|| (workItemReference != null && p.ParameterType.IsAssignableFrom(workItemReference.GetType()))));
		}
	}
}
