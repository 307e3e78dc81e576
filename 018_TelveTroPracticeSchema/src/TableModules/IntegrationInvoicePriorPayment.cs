/*
 * Describes the four columns of the Integration_Invoice_Prior_Payment table for the shared
 * TableModuleBase code: a description string, a payment date, a decimal payment amount and a key
 * to the Integration_Invoice table. Each descriptor is built on the first read of its static
 * property and then cached in a static field, so all instances share one object per column. The
 * ColumnDescriptors override reads those same properties, which builds any descriptor not yet
 * created. It caches the resulting collection the same way.
 */
using Item = System.Collections.Generic.KeyValuePair<string, object>;

using JetBrains.Annotations;

using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Model;

namespace TelveTro.PracticeSchema.TableModules
{
  public class IntegrationInvoicePriorPayment : TableModuleBase // Table
  {
    private static StringColumnDescriptor _descriptionColumnDescriptor;
    private static DateTimeColumnDescriptor _paymentDateColumnDescriptor;
    private static DecimalColumnDescriptor _paymentAmountColumnDescriptor;
    private static KeyColumnDescriptor _integrationInvoiceKeyColumnDescriptor;

    private static ColumnDescriptorCollection _columnDescriptors;

    /// <summary>
    /// The instance keeps no state of its own. It hands the data set, the table name and the
    /// service to the base, and all column metadata stays static.
    /// </summary>
    public IntegrationInvoicePriorPayment([NotNull] System.Data.DataSet data, [NotNull] IDataService dataService)
      : base(data, "Integration_Invoice_Prior_Payment", dataService)
    {
    }

    public static StringColumnDescriptor DescriptionColumnDescriptor
    {
      get
      {
        if (_descriptionColumnDescriptor == null)
        {
          _descriptionColumnDescriptor = new StringColumnDescriptor(IntegrationInvoicePriorPaymentEntity.DescriptionColumnDescriptor, false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
        }
        return _descriptionColumnDescriptor;
      }
    }

    public static DateTimeColumnDescriptor PaymentDateColumnDescriptor
    {
      get
      {
        if (_paymentDateColumnDescriptor == null)
        {
          _paymentDateColumnDescriptor = new DateTimeColumnDescriptor(IntegrationInvoicePriorPaymentEntity.PaymentDateColumnDescriptor, false, false);
        }
        return _paymentDateColumnDescriptor;
      }
    }

    public static DecimalColumnDescriptor PaymentAmountColumnDescriptor
    {
      get
      {
        if (_paymentAmountColumnDescriptor == null)
        {
          // The bounds passed are the whole decimal range, decimal.MinValue to decimal.MaxValue,
          // so this descriptor sets no narrower limit.
          _paymentAmountColumnDescriptor = new DecimalColumnDescriptor(IntegrationInvoicePriorPaymentEntity.PaymentAmountColumnDescriptor, false, false, decimal.MinValue, decimal.MaxValue, false);
        }
        return _paymentAmountColumnDescriptor;
      }
    }

    public static KeyColumnDescriptor IntegrationInvoiceKeyColumnDescriptor
    {
      get
      {
        if (_integrationInvoiceKeyColumnDescriptor == null)
        {
          // The last argument names the related table. Of the four columns, only this one passes
          // true as its fourth argument.
          _integrationInvoiceKeyColumnDescriptor = new KeyColumnDescriptor(IntegrationInvoicePriorPaymentEntity.IntegrationInvoiceKeyColumnDescriptor, false, false, true, "Integration_Invoice");
        }
        return _integrationInvoiceKeyColumnDescriptor;
      }
    }

    public override ColumnDescriptorCollection ColumnDescriptors
    {
      get
      {
        if (_columnDescriptors == null)
        {
          // The array order sets the order of the collection: description, date, amount, then the
          // key.
          _columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[]
            {
              DescriptionColumnDescriptor,
              PaymentDateColumnDescriptor,
              PaymentAmountColumnDescriptor,
              IntegrationInvoiceKeyColumnDescriptor,
            });
        }
        return _columnDescriptors;
      }
    }

  }
}
