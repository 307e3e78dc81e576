namespace TelveTro.Practice.Presentation.Setup
{
    partial class ContactSetupControl
    {
		#region Fields
		private TelveTro.Common.Controls.CaptionLabel _countyLabel;
		private TelveTro.Common.Controls.CaptionLabel _cityUltraLabel;
		private TelveTro.Common.Controls.CaptionLabel _portalLabel;
		private TelveTro.Common.Controls.CaptionHeaderLabel _internetLabel;
		private TelveTro.Common.Controls.CaptionLabel _websiteUltraLabel;
		private TelveTro.Common.Controls.CaptionHeaderLabel _addressesHeaderLabel;
		private TelveTro.Common.Controls.CaptionLabel _fileAsUltraLabel;
		private TelveTro.Common.Controls.CaptionHeaderLabel _phoneHeaderLabel;
		private TelveTro.Common.Controls.CaptionLabel _salutationUltraLabel;
		private TelveTro.Common.Controls.CaptionLabel _nameUltraLabel;
		private TelveTro.Common.Controls.CaptionLabel _titleUltraLabel;
		private TelveTro.Common.Controls.CaptionLabel _companyUltraLabel;
		private TelveTro.Common.Controls.CaptionHeaderLabel _contactHeaderLabel;
		private TelveTro.Common.Controls.CaptionLabel _displayAsLabel;
		#endregion Fields
    }
}
