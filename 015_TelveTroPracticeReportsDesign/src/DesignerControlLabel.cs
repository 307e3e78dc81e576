using System.ComponentModel;

using DataDynamics.ActiveReports;

using TelveTro.Practice.Reports.CustomLayout;

namespace TelveTro.Practice.Reports.Design
{
	/// <summary>
	///  The DesignerControlLabel is responsible for providing customized design-time properties for
	///	Label controls and controlling their properties. This is a mediator object responsible for
	/// handling events from the AR SectionReport, and the WYSIWYG LayoutDesigner.
	/// </summary>
	// ReSharper disable once InconsistentNaming
	internal class DesignerControlLabel : DesignerControlTextBase
	{
		#region Private fields
		private readonly Label _arLabel;
		#endregion
		
		#region Constructors
		internal DesignerControlLabel(Label arLabel, ReportControl csLabel, 
            LayoutDesigner layoutDesigner)
            : base(arLabel, csLabel, layoutDesigner)
		{
	        _arLabel = arLabel;
		}
		#endregion
		
		#region Internal properties
        /// <summary>
        /// Designer property that reads and writes the alignment directly on the ActiveReports
        /// label, so changes show on the report control at once.
        /// </summary>
        [DefaultValue(TextAlignment.Left)]
			[DesignCategory("Category_Appearance")]
			[DesignDescription("Description_Appearance_Alignment_Label")]
			[DesignDisplayName("DisplayName_Alignment")]
			public TextAlignment Alignment
			{
                get { return _arLabel.Alignment; }
                set { _arLabel.Alignment = value;  }
		}

        /// <summary>
        /// Designer property for the label text, passed straight through to the ActiveReports label
        /// with an empty string as its default.
        /// </summary>
        [DefaultValue("")]
			[DesignCategory("Category_Appearance")]
			[DesignDescription("Description_Appearance_Text_Label")]
			[DesignDisplayName("DisplayName_Text")]
			public string Text
			{
                get { return _arLabel.Text; }
                set { _arLabel.Text = value;  }
		}
		#endregion
	}
}
