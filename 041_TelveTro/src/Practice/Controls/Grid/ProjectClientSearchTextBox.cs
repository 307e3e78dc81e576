/*
 * Search text box for picking a project, listing client, engagement and project details in its
 * drop-down. Column headers are built from glossary terms and localized strings at the moment
 * BuildColumns runs. Both the constructor and PerformTranslation therefore rebuild the same list
 * to pick up current wording. The static Columns property offers a fresh copy of the layout for
 * use elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.AutoComplete;

namespace TelveTro.Practice.Controls.Grid
{
	public class ProjectClientSearchTextBox : ProjectSearchTextBoxBase
	{
		public ProjectClientSearchTextBox()
		{
			InitializerInformation = new DropDownSearchFilterIntializer();
			// The checkbox caption is a delegate, so the plural engagement term is read only when
			// the shortcut filter control asks for it.
			InitializerInformation.ShortcutFilterControlInitializer = () => new OpenProjectsOnlyShortcutFilterControl("ProjectClientSearchTextBox", () => StringFormatter.Format(ControlStrings.ProjectClientSearchTextBox_OpenProjectsOnlyCheckBox, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement).Plural));
			InitializerInformation.Entity = ProjectEntity.Instance;
			// A minimum width of 500 with no minimum height.
			InitializerInformation.MinimumSize = new Size(500, 0);
			BuildColumns(InitializerInformation.Columns);
			SearchTextParent.AutoCompleter = new ProjectAutoCompleter();
		}

		public static GridColumnDescriptor[] Columns
		{
			get
			{
				// A new list and new descriptors are made on each read, so changes to the returned
				// array do not reach any control's column list.
				var result = new List<GridColumnDescriptor>();
				BuildColumns(result);
				return result.ToArray();
			}
		}

		public override void PerformTranslation()
		{
			BuildColumns(InitializerInformation.Columns);
			base.PerformTranslation();
		}

		/// <summary>
		/// Clears the passed list first, so calling it again replaces rather than appends. The
		/// glossary terms are read once per call and fixed into the labels, which is why
		/// translation must call it again.
		/// </summary>
		private static void BuildColumns(List<GridColumnDescriptor> columns)
		{
			var terms = GlossaryTerms.Instance;
			var engagementTerm = terms.GetGlossaryTerm(CustomTerm.Engagement).Singular;
			var clientTerm = terms.GetGlossaryTerm(CustomTerm.Client).Singular;

			columns.Clear();
			columns.AddRange
			(
					new List<GridColumnDescriptor>
					{
							new GridColumnDescriptor(ProjectEntity.ProjectKey) { IsKeyValue = true },
							new GridColumnDescriptor(ProjectEntity.EngagementClientClientId)
							{
								Label = clientTerm,
								SortOption = GridColumnSortOption.Normal,
								Width = GridColumnWidth.Double
							},
							new GridColumnDescriptor(ProjectEntity.EngagementClientGalsaVelscription)
							{
								Label = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Engagement", (string)EngagementEntity.GalsaVelscription),
								Width = GridColumnWidth.Double
							},
							new GridColumnDescriptor(ProjectEntity.ProjectNumber)
							{
								Label = StringFormatter.Format(ControlStrings.ProjectClientSearchTextBox_ProjectNumberColumnHeader, engagementTerm),
								Width = GridColumnWidth.Double
							},
							new GridColumnDescriptor(ProjectEntity.ProjectTemplateProjectTemplateId)
							{
								Label = engagementTerm,
								Width = GridColumnWidth.Double,
								SortOption = GridColumnSortOption.Normal
							},
							new GridColumnDescriptor(ProjectEntity.Description)
							{
								Label = StringFormatter.Format(ControlStrings.ProjectClientSearchTextBox_ProjectDescriptionColumnHeader, engagementTerm),
								Width = GridColumnWidth.Triple
							},
							new GridColumnDescriptor(ProjectEntity.CurrentDueDate)
							{
								Label = ControlStrings.ProjectClientSearchTextBox_DueColumnHeader,
								Width = GridColumnWidth.Double
							}
					} );
		}
	}
}
