/*
 * Keeps one shared contact-export dataset and fills it from the current data service. It loads
 * active contacts, optionally narrowed to one key, plus the Contact_Type lookup rows. Or it loads
 * the contacts whose keys fall in a caller-supplied filter expression. Every fill is also limited
 * by the contact office-view restriction.
 */
using System.Data;
using TelveTro.Common.DataService;

using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules;


namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport
{
    internal sealed class ContactExportPresenterData
    {
        /// <summary>
        /// Created on the first read of Instance and reused afterwards, so all callers share one
        /// dataset and filter.
        /// </summary>
        private static ContactExportPresenterData _instance;

        private readonly ContactExportDataSet _dataSet;

        private Expression _contactFilter;
        
        private ContactExportPresenterData()
        {
            _dataSet = new ContactExportDataSet();
        }

        internal static ContactExportPresenterData Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ContactExportPresenterData();
                }

                return _instance;
            }
        }

        internal ContactExportDataSet DataSet
        {
            get { return _dataSet; }
        }

        internal Expression ContactFilter
        {
            get { return _contactFilter; }
            set { _contactFilter = value; }
        }

        internal static void Populate(ContactExportDataSet dataSet, int contactKey)
        {
            PopulateInternal(dataSet, contactKey);
        }

        internal static void Populate(ContactExportDataSet dataSet)
        {
            PopulateInternal(dataSet, null);
        }

        /// <summary>
        /// Clears the dataset, then fills Contact rows whose status key is 1. For example,
        /// contactKey 42 gives status == 1 AND contact_KEY == 42. It then merges all Contact_Type
        /// rows with a key above -1.
        /// </summary>
        private static void PopulateInternal(ContactExportDataSet dataSet, int? contactKey)
        {
            dataSet.Clear();

            Expression restrictToActive = new FieldReference("contact_status_KEY") == 1;

            Expression where = (contactKey == null)
                                   ? restrictToActive
                                   : Expression.And(restrictToActive, new FieldReference("contact_KEY") == (int)contactKey);

            IDataService dataService = ServiceManager.CurrentDataService;
            ICommonDataAdapter adapter = dataService.CreateDataAdapter(dataSet, "Contact");

            adapter.Fill(dataSet, where & Contact.GetMultipleOfficeViewRestriction(dataService));

            // Lookup Tables have to be loaded as well
            Expression contactTypeQuery = new TableReference("Contact_Type").Restrict(new FieldReference((string)ContactTypeEntity.ContactTypeKey) > -1);
            dataSet.Merge(dataService.QueryTable("Contact_Type", contactTypeQuery));
        }

        internal void Load(Expression contactFilter)
        {
            _dataSet.Clear();
            // Constraints stay off after either branch below, since nothing here turns them back
            // on.
            _dataSet.EnforceConstraints = false;

            // The cast to object makes this a plain null test, because == on Expression is
            // overloaded to build a comparison expression.
            if ((object)contactFilter == null)
            {
                Populate(_dataSet);
                return;
            }

            var service = ServiceManager.CurrentDataService;
            var adapter = service.CreateDataAdapter(_dataSet, "Contact");

            // Only Contact rows are filled here; unlike the null-filter path, Contact_Type rows
            // are not merged in.
            adapter.Fill(_dataSet, Fields.ContactKey.In(contactFilter) & Contact.GetMultipleOfficeViewRestriction(service));
        }
    }
}
