/*
 * Reuses the import presenter with different wording: only the load handler changes, filling the
 * prompt and the title with the singular case term, while browse, OK and cancel behave as in the
 * base presenter.
 */
using System;

using TelveTro.Common;
using TelveTro.Common.Glossary;

using TelveTro.Practice.Resources;

using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.File.Import.TimeEntryData
{
    public class NewRemoteFirmPresenter : ImportTimeEntryDataPresenter
    {
        protected override void ImportTimeEntryDataViewLoadView(object sender, EventArgs e)
        {
            _importTimeEntryDataView.DialogText = StringFormatter.Format(Strings.NewRemoteFirmPresenter_DialogText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.CaseSingular).Singular);
            _importTimeEntryDataView.Title = StringFormatter.Format(Strings.NewRemoteFirmPresenter_DialogTitle, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.CaseSingular).Singular);
        }
    }
}
