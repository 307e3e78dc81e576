/*
 * Exposes one report section to a property grid by pairing the ActiveReports section with its
 * ReportSection in the custom layout. Height, colour, growth, shrinking and visibility are read
 * from and written to the ActiveReports section, while the print-when formula lives on the
 * ReportSection. Height passes through the same clamp as control heights, using the
 * CustomFormatDesigner captured at construction.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using TelveTro.Common;
using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.PracticeSchema.TableModules;
using DataDynamics.ActiveReports;

namespace TelveTro.Practice.Reports.Design
{
	internal abstract class DesignerSection
	{
		protected DesignerSection(Section arSection, ReportSection csSection, LayoutDesigner layoutDesigner)
		{
			_arSection = arSection;
			_csSection = csSection;
			_designer = layoutDesigner.CurrentDesigner;
		}

		#region General

		[DesignCategory("Category_General"), DesignDescription("Description_General_Name_Section"), DesignDisplayName("DisplayName_Name"), ParenthesizePropertyName(true)]
		public string Name
		{
			get { return _arSection.Name; }
		}

		[DesignCategory("Category_General"), DesignDescription("Description_General_Height_Section"), DesignDisplayName("DisplayName_Height"), TypeConverter(typeof(DesignerFloatMetricConverter))]
		public float Height
		{
			get { return CustomReportLayout.FloatRound4(_arSection.Height); }
			// Uses the same cap as control heights: up to 10 for small values, otherwise up to ten
			// times the report's print height.
			set { _arSection.Height = DesignerLayout.FloatRound4Height(value, _designer); }
		}

		#endregion

		#region Appearance

		/// <summary>
		/// The default is given as a DesignerLayout string that the Color type converter parses.
		/// </summary>
		[DefaultValue(typeof(Color), DesignerLayout.Color_Transparent), DesignCategory("Category_Appearance"), DesignDescription("Description_Appearance_BackColor_Section"), DesignDisplayName("DisplayName_BackColor")]
		public Color BackColor
		{
			get { return _arSection.BackColor; }
			set { _arSection.BackColor = value; }
		}

		#endregion

		#region Behavior

		[DefaultValue(true), DesignCategory("Category_Behavior"), DesignDescription("Description_Behavior_CanGrow_Section"), DesignDisplayName("DisplayName_CanGrow")]
		public bool CanGrow
		{
			get { return _arSection.CanGrow; }
			set { _arSection.CanGrow = value; }
		}

		[DefaultValue(false), DesignCategory("Category_Behavior"), DesignDescription("Description_Behavior_CanShrink_Section"), DesignDisplayName("DisplayName_CanShrink")]
		public bool CanShrink
		{
			get { return _arSection.CanShrink; }
			set { _arSection.CanShrink = value; }
		}

		[DefaultValue(true), DesignCategory("Category_Behavior"), DesignDescription("Description_Behavior_Visible_Section"), DesignDisplayName("DisplayName_Visible")]
		public bool Visible
		{
			get { return _arSection.Visible; }
			set { _arSection.Visible = value; }
		}

		#endregion

		#region Suppression

		[DefaultValue(""), DesignCategory("Category_Suppression"), DesignDescription("Description_Suppression_PrintWhen_Section"), DesignDisplayName("DisplayName_PrintWhen")]
		[Editor(typeof(DesignerFormulaEditor), typeof(UITypeEditor))]
		public string PrintWhen
		{
			// Read-only in the grid; the formula is written only through SetPrintWhen.
			get { return _csSection.PrintWhen; }
		}

		#endregion

		internal void SetPrintWhen(string formula)
		{
			_csSection.PrintWhen = formula;
		}

		/// <summary>
		/// Returns the wrapped ActiveReports section directly, whereas DesignerControl.Section asks
		/// its control for the section.
		/// </summary>
		internal Section Section
		{
			get { return _arSection; }
		}

		#region Private

		private readonly Section _arSection;
		private readonly ReportSection _csSection;
		internal readonly CustomFormatDesigner _designer;

		#endregion
	}
}
