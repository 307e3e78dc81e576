namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
    public partial class OverviewView
    {
        /// <summary>
        /// The overview tab's presenter; it is the base view's presenter, seen as its own type.
        /// </summary>
        public new OverviewPresenter Presenter
        {
            get { return (OverviewPresenter)base.Presenter; }
            set { base.Presenter = value; }
        }
    }
}
