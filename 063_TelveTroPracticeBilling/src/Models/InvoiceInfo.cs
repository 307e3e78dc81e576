/*
 * Loads lightweight invoice summaries in batches and works out whether each invoice may be changed
 * or deleted. CreateInvoiceInfos collects keys into batches, queries each batch through
 * FindInvoiceData, and turns every returned row into an InvoiceInfo with CreateInvoiceInfo.
 * AssignIsEditable then runs those invoices through one shared review facade. It merges each
 * invoice's editability flags onto the invoice and yields a validation record only when that
 * record reports itself not valid. ClientBillingInfo is a separate holder of per-client keys, WIP
 * amounts and recurring bill infos, with no logic of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema;
using System.Data;

namespace TelveTro.Practice.Billing.Models
{
  public class InvoiceInfo
  {
    /// <summary>
    /// Read-only and exposed only through a getter, so callers fill this list in place; it is never
    /// replaced.
    /// </summary>
    private readonly List<ClientBillingInfo> _clientBillingInfos = new List<ClientBillingInfo>();
    private int _invoiceKey;
    private int _invoiceNumber;
    private int _principalClientKey;
    private string _principalClientId;
    private string _principalClientSort;
    private DateTime _invoiceDate;
    /// <summary>
    /// Stays Unapprovable until AssignIsEditable overwrites it with the merged flags.
    /// </summary>
    private InvoiceEditability _invoiceEditability = InvoiceEditability.Unapprovable;
    private bool _isLoaded;

    public int InvoiceKey
    {
      get { return _invoiceKey; }
      set { _invoiceKey = value; }
    }

    public int InvoiceNumber
    {
      get { return _invoiceNumber; }
      set { _invoiceNumber = value; }
    }

    public int PrincipalClientKey
    {
      get { return _principalClientKey; }
      set { _principalClientKey = value; }
    }

    public string PrincipalId
    {
      get { return _principalClientId; }
      set { _principalClientId = value; }
    }

    public string PrincipalSort
    {
      get { return _principalClientSort; }
      set { _principalClientSort = value; }
    }

    public DateTime InvoiceDate
    {
      get { return _invoiceDate; }
      set { _invoiceDate = value; }
    }

    public List<ClientBillingInfo> ClientBillingInfos
    {
      get { return _clientBillingInfos; }
    }

    public InvoiceEditability InvoiceEditability
    {
      get { return _invoiceEditability; }
      set { _invoiceEditability = value; }
    }

    public bool IsLoaded
    {
      get { return _isLoaded; }
      set { _isLoaded = value; }
    }

    public bool IsNew { get; set; }
    public bool HasOnlineInvoice { get; set; }

    /// <summary>
    /// An iterator, so no query runs until the result is enumerated, and each batch is queried only
    /// when the consumer reaches it. The size check runs before the key is added, so a batch is
    /// sent once it holds 51 keys: 120 keys give queries of 51, 51 and 18. Output follows the row
    /// order of each returned table, and keys with no matching row produce nothing.
    /// </summary>
    public static IEnumerable<InvoiceInfo> CreateInvoiceInfos(IEnumerable<int> invoiceKeys)
    {
      // Read once, when enumeration starts, and reused for every batch.
      ICommonDataService dataService = ServiceManager.CurrentDataService;

      List<int> keys = new List<int>();
      foreach (int invoiceKey in invoiceKeys)
      {
        if (keys.Count > 50)
        {
          DataTable table = FindInvoiceData(keys, dataService);
          // A batch that returns no table is skipped without error, and its keys are still cleared
          // below.
          if (table != null)
          {
            foreach (DataRow row in table.Rows)
            {
              yield return CreateInvoiceInfo(row);
            }
          }
          // Clearing after the flush means each key is sent in exactly one query.
          keys.Clear();
        }
        keys.Add(invoiceKey);
      }

      // Sends the last partial batch; empty input sends no query at all.
      if (keys.Count > 0)
      {
        DataTable table = FindInvoiceData(keys, dataService);
        if (table != null)
        {
          foreach (DataRow row in table.Rows)
          {
            yield return CreateInvoiceInfo(row);
          }
        }
      }
    }

    /// <summary>
    /// Also an iterator. Editability is written onto each invoice only as enumeration reaches it,
    /// and valid invoices are updated but not yielded, so the result must be fully enumerated for
    /// every invoice to be updated. One facade serves the whole loop and is disposed after the last
    /// invoice.
    /// </summary>
    public static IEnumerable<InvoiceValidationInfo> AssignIsEditable(IEnumerable<InvoiceInfo> invoices, bool deleting)
    {
      BillingReviewInvoicesFacade reviewFacade = new BillingReviewInvoicesFacade();
      reviewFacade.Initialize();

      foreach (InvoiceInfo invoice in invoices)
      {
        // Clearing before Load keeps the previous invoice's data out of this invoice's flags.
        reviewFacade.Clear();
        reviewFacade.Load(invoice.InvoiceKey);
        // Starts from the zero value of the enum; each reported flag is ORed in below, so the
        // invoice ends up with the bitwise union of all its flags.
        InvoiceEditability editability = default(InvoiceEditability);

        InvoiceValidationInfo info = new InvoiceValidationInfo(invoice);
        foreach (InvoiceEditability flag in reviewFacade.GetInvoiceEditabilities(invoice.InvoiceKey))
        {
          // The OR comes before the skip checks, so Editable and an ignored ApprovedPosted still
          // count toward the invoice's editability.
          editability |= flag;

          if (flag == InvoiceEditability.Editable) { continue; }
          // ApprovedPosted counts as an error only when deleting.
          if (!deleting && flag == InvoiceEditability.ApprovedPosted) { continue; }

          string message = BillingReviewInvoicesFacade.GetReadOnlyInvoiceMessage(flag);

          IInvoiceError error = null;
          // Order ranks the kinds of error: 5 for open applications, 10 for payment applications,
          // 20 for approved-posted, 30 for the rest. A flag not listed leaves error null, and
          // nothing is added.
          switch (flag)
          {
            case InvoiceEditability.ApprovableOpenApplication:
            case InvoiceEditability.UnapprovableOpenApplication:
              error = new InvoiceError(info, message);
              error.Order = 5;
              break;

            case InvoiceEditability.ApprovableAndDeletable:
              error = new PaymentApplicationError(info, message);
              error.Order = 10;
              break;

            case InvoiceEditability.ApprovedPosted:
              // Receives the shared facade, which is cleared and reloaded for the next invoice and
              // disposed after the loop.
              error = new ApprovedPostedError(info, message, reviewFacade);
              error.Order = 20;
              break;

            case InvoiceEditability.Unapprovable:
            case InvoiceEditability.ApprovedHasPayment:
            case InvoiceEditability.UnchangeableApprovedPosted:
            case InvoiceEditability.ApprovedAndAppliedPayment:
            case InvoiceEditability.UnchangeableSurchargePosted:
            case InvoiceEditability.UnchangeableWrittenOff:
              error = new InvoiceError(info, message);
              error.Order = 30;
              break;
          }
          if (error != null)
          {
            info.Errors.Add(error);
          }
        }

        // Written for every invoice, whether or not it is yielded.
        invoice.InvoiceEditability = editability;

        if (!info.IsValid) { yield return info; }
      }

      reviewFacade.Dispose();
    }

    /// <summary>
    /// Selects only key, number, client key, client id, client description and date, restricted to
    /// an IN list of the given keys.
    /// </summary>
    private static DataTable FindInvoiceData(List<int> invoiceKeys, ICommonDataService dataService)
    {
      List<Expression> expressions = invoiceKeys.ConvertAll(key => new Expression(key));
      Expression invoiceQuery = Entities.Invoice.DropAllBut(
          Fields.InvoiceKey,
          Fields.InvoiceNumber,
          Fields.ClientKey, Fields.ClientClientId, new FieldReference("client__description"),
          Fields.InvoiceDate)
        .Restrict(Fields.InvoiceKey.In(expressions.ToArray()));

      return dataService.QueryTable("Invoice", invoiceQuery);
    }

    /// <summary>
    /// The column names must match those selected in FindInvoiceData. The direct casts throw
    /// InvalidCastException if any of these columns holds DBNull.
    /// </summary>
    private static InvoiceInfo CreateInvoiceInfo(DataRow invoiceRow)
    {
      InvoiceInfo info = new InvoiceInfo();
      info.InvoiceKey = (int)invoiceRow["invoice_KEY"];
      info.InvoiceNumber = (int)invoiceRow["invoice_number"];
      info.PrincipalClientKey = (int)invoiceRow["client_KEY"];
      info.PrincipalId = (string)invoiceRow["client__client_id"];
      info.PrincipalSort = (string)invoiceRow["client__description"];
      info.InvoiceDate = (DateTime)invoiceRow["invoice_date"];
      info.IsNew = false;
      return info;
    }
  }

  public class ClientBillingInfo
  {
    private readonly List<int> _engagementKeys = new List<int>();
    private readonly List<int> _projectKeys = new List<int>();
    private readonly Dictionary<int, decimal?> _engagementWipAmounts = new Dictionary<int, decimal?>();
    private readonly Dictionary<int, decimal?> _projectWipAmounts = new Dictionary<int, decimal?>();
    private readonly List<RecurringBillInfo> _recurringBillInfos = new List<RecurringBillInfo>();

    private int _clientKey;
    private string _clientId;
    private string _galsaVelscription;
    private decimal? _clientWipAmount;
    private bool _nullProjectKeyExists;
    private decimal? _nullProjectWipAmount;

    public int ClientKey
    {
      get { return _clientKey; }
      set { _clientKey = value; }
    }

    public string ClientId
    {
      get { return _clientId; }
      set { _clientId = value; }
    }

    public string GalsaVelscription
    {
      get { return _galsaVelscription; }
      set { _galsaVelscription = value; }
    }

    public decimal? ClientWIPAmount
    {
      get { return _clientWipAmount; }
      set { _clientWipAmount = value; }
    }

    public List<int> EngagementKeys
    {
      get { return _engagementKeys; }
    }

    public Dictionary<int, decimal?> EngagementWIPAmounts
    {
      get { return _engagementWipAmounts; }
    }

    public List<int> ProjectKeys
    {
      get { return _projectKeys; }
    }

    public Dictionary<int, decimal?> ProjectWIPAmounts
    {
      get { return _projectWipAmounts; }
    }

    public bool NullProjectKeyExists
    {
      get { return _nullProjectKeyExists; }
      set { _nullProjectKeyExists = value; }
    }

    public decimal? NullProjectWIPAmount
    {
      get { return _nullProjectWipAmount; }
      set { _nullProjectWipAmount = value; }
    }

    public List<RecurringBillInfo> RecurringBillInfos
    {
      get { return _recurringBillInfos; }
    }
  }
}
