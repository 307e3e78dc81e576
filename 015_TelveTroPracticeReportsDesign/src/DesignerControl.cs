/*
 * Exposes one report control to a property grid by pairing the ActiveReports control with its
 * ReportControl entry in the custom layout. Size, position and visibility are read from and
 * written to the ActiveReports control, while the print-when and suppression settings live on the
 * ReportControl. Setters clamp and round through the DesignerLayout helpers, using the
 * CustomFormatDesigner captured at construction for limits such as print width and print height.
 * The attribute strings are resource keys for the grid's category, description and display name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using TelveTro.Practice.Resources;
using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.PracticeSchema.TableModules;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Chart;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using JetBrains.Annotations;

namespace TelveTro.Practice.Reports.Design
{
	internal abstract class DesignerControl
	{
		/// <summary>
		/// Reads layoutDesigner.CurrentDesigner once, so a later change of current designer does
		/// not reach this wrapper.
		/// </summary>
		protected DesignerControl(ARControl arControl, ReportControl csControl, LayoutDesigner layoutDesigner)
		{
			_arControl = arControl;
			_csControl = csControl;
			_designer = layoutDesigner.CurrentDesigner;
		}

		#region General

		[DesignCategory("Category_General"), DesignDescription("Description_General_Name_Control"), DesignDisplayName("DisplayName_Name"), ParenthesizePropertyName(true)]
		public string Name
		{
			get { return _arControl.Name; }
		}

		[DesignCategory("Category_General"), DesignDescription("Description_General_Height_Control"), DesignDisplayName("DisplayName_Height"), TypeConverter(typeof(DesignerFloatMetricConverter))]
		public float Height
		{
			get { return CustomReportLayout.FloatRound4(_arControl.Height); }
			// FloatRound4Height sets the cap: a value of 10 or less may go up to 10, and a larger
			// one up to ten times the report's print height.
			set { _arControl.Height = DesignerLayout.FloatRound4Height(value, _designer); }
		}

		[DesignCategory("Category_General"), DesignDescription("Description_General_Width_Control"), DesignDisplayName("DisplayName_Width"), TypeConverter(typeof(DesignerFloatMetricConverter))]
		public float Width
		{
			get { return CustomReportLayout.FloatRound4(_arControl.Width); }
			// Width is kept between 0 and the report's print width; for example, 9 against a print
			// width of 7.5 becomes 7.5.
			set { _arControl.Width = DesignerLayout.FloatRound4(value, 0, _designer.CustomLayout.Report.PrintWidth); }
		}

		[DesignCategory("Category_General"), DesignDescription("Description_General_X_Control"), DesignDisplayName("DisplayName_X"), TypeConverter(typeof(DesignerFloatMetricConverter))]
		public float X
		{
			get { return CustomReportLayout.FloatRound4(_arControl.Location.X); }
			// Y is read back through its getter, so setting X also rewrites Y in rounded form (and
			// the Y setter does the same to X).
			set { _arControl.Location = new PointF(DesignerLayout.FloatRound4Location(value), Y); }
		}

		[DesignCategory("Category_General"), DesignDescription("Description_General_Y_Control"), DesignDisplayName("DisplayName_Y"), TypeConverter(typeof(DesignerFloatMetricConverter))]
		public float Y
		{
			get { return CustomReportLayout.FloatRound4(_arControl.Location.Y); }
			set { _arControl.Location = new PointF(X, DesignerLayout.FloatRound4Location(value)); }
		}

		#endregion

		#region Behavior

		[DefaultValue(true), DesignCategory("Category_Behavior"), DesignDescription("Description_Behavior_Visible_Control"), DesignDisplayName("DisplayName_Visible")]
		public bool Visible
		{
			get { return _arControl.Visible; }
			set { _arControl.Visible = value; }
		}

		#endregion

		#region Suppression

		[DefaultValue(""), DesignCategory("Category_Suppression"), DesignDescription("Description_Suppression_PrintWhen_Control"), DesignDisplayName("DisplayName_PrintWhen")]
		[Editor(typeof(DesignerFormulaEditor), typeof(UITypeEditor))]
		public string PrintWhen
		{
			// Read-only in the grid; the value changes only through SetPrintWhen.
			get { return _csControl.PrintWhen; }
		}

		/// <summary>
		/// Supplies the drop-down choices for RequiredOption from the layout's licensed check-box
		/// and numeric check-combo options.
		/// </summary>
		private class RequiredOptionTypeConverter : DesignerControlTypeConverter
		{
			protected override List<string> GetValues(ITypeDescriptorContext context)
			{
				// Stays null, so no choices are offered, unless the designer has a report-type
				// layout with at least one licensed option of a matching control type.
				List<string> list = null;
				CustomFormatDesigner designer = GetDesigner(context, "RequiredOption");
				var customReportLayout = (designer == null) ? null : designer.CustomLayout;
				if (customReportLayout != null && ReportDefinition.IsReportLayout(customReportLayout.ReportType))
				{
					foreach (var customReportOption in customReportLayout.Options.CustomReportOptions)
					{
						if (customReportOption.IsLicensed)
						{
							switch (customReportOption.ControlType)
							{
								case CustomReportOptionControlType.CheckBox:
								case CustomReportOptionControlType.CheckComboNumeric:
								{
									// Built on the first matching option so that the fixed entries
									// come first: the None marker, the two billing-worksheet
									// detail lines for that definition, then DetailLine2 if the
									// layout has one. For example, licensed check boxes A and B on
									// a non-billing layout without a second detail line give
									// [None, A, B].
									if (list == null)
									{
										list = new List<string>
										{
											ReportUtility.AngleBrackets_None
										};

										if (customReportLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.BillingWorksheetGuid))
										{
											list.Add("DetailLine1");
											list.Add("DetailLine1BalanceForward");
										}

										if (customReportLayout.GotDetailLine2())
										{
											list.Add("DetailLine2");
										}
									}

									list.Add(customReportOption.OptionName);

									break;
								}
							}
						}
					}
				}

				return list;
			}
		}

		[DefaultValue(""), DesignCategory("Category_Suppression"), DesignDescription("Description_Suppression_RequiredOption_Control"), DesignDisplayName("DisplayName_RequiredOption")]
		[TypeConverter(typeof(RequiredOptionTypeConverter))]
		public string RequiredOption
		{
			get { return _csControl.RequiredOption; }
			// Picking the None marker stores an empty string rather than the marker text.
			set { _csControl.RequiredOption = HandleValueNone(value); }
		}

		[DefaultValue(0), DesignCategory("Category_Suppression"), DesignDescription("Description_Suppression_SuppressIfLastInGroup_Control"), DesignDisplayName("DisplayName_SuppressIfLastInGroup")]
		public int SuppressIfLastInGroup
		{
			get { return _csControl.SuppressIfLastInGroup; }
			set { _csControl.SuppressIfLastInGroup = value; }
		}

		#endregion

		internal void SetPrintWhen(string formula)
		{
			_csControl.PrintWhen = formula;
		}

		internal Section Section
		{
			get { return _arControl.Section(); }
		}

		/// <summary>
		/// Maps the None marker to an empty string, or to null when noneNull is true; any other
		/// value, null included, comes back unchanged.
		/// </summary>
		protected static string HandleValueNone(string value, bool noneNull = false)
		{
			if (value == ReportUtility.AngleBrackets_None)
			{
				return noneNull ? null : string.Empty;
			}

			return value;
		}

		#region Private

		private readonly ARControl _arControl;
		private readonly ReportControl _csControl;
		internal readonly CustomFormatDesigner _designer;

		#endregion
	}
}
