/*
 * Runs a modal dialog where the user builds the default invoice reference number layout from
 * ordered field rows and a separator, and returns that layout as an XML string. ShowForm creates
 * the presenter and the form. InitializeForm wires the form's events, parses the incoming XML and
 * creates one row per stored field before the dialog opens. Each selection, validation, separator
 * or date format change serializes the form again and rebuilds a preview from a fixed sample
 * model, which also marks the form dirty. On OK the rows are serialized to XML; otherwise the
 * caller's string comes back unchanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.VariableText;
using TelveTro.Practice.Presentation.FieldItems;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// One presenter serves one form and keeps, for it, the cached field items and the most
    /// recently chosen date format.
    /// </summary>
    public class DefaultInvoiceReferenceNumberPresenter
    {
        /// <summary>
        /// Root element name written by SerializeLayout; FormatSampleText hands the same XML to
        /// Firm.ParseInvoiceReferenceNumberLayout for the preview.
        /// </summary>
        private const string LayoutTag = "DefaultInvoiceReferenceNumberLayout";

        /// <summary>
        /// Format that each newly created date combo starts with. It begins as the culture's short
        /// date pattern and then follows the last value picked in any date combo, so a date row
        /// added later inherits the most recent choice.
        /// </summary>
        private string _defaultDateValue = Formatter.CurrentCulture.DateTimeFormat.ShortDatePattern;
        /// <summary>
        /// Built lazily by InitFieldItems and reused afterwards, so later calls return the same
        /// list the form received through SetFieldItems.
        /// </summary>
        private List<FieldItem> _items;
        private DefaultInvoiceReferenceNumberForm _form;

        /// <summary>
        /// Any dialog result other than OK returns the caller's argument as passed, null included,
        /// so cancelling leaves the stored setting untouched.
        /// </summary>
        public static string ShowForm([CanBeNull] IWin32Window owner, [CanBeNull] string defaultInvoiceReferenceNumberLayout)
        {
            var presenter = new DefaultInvoiceReferenceNumberPresenter();
            var form = new DefaultInvoiceReferenceNumberForm();
            presenter.InitializeForm(form, defaultInvoiceReferenceNumberLayout);

            DialogResult result = form.ShowDialog(owner);
            if (result != DialogResult.OK)
            {
                return defaultInvoiceReferenceNumberLayout;
            }

            return SerializeLayout(form);
        }

        [NotNull]
        private static string GetDescription(InvoiceReferenceNumberType invoiceReferenceNumberType)
        {
            // Looks up the enum member's description text and translates it through the glossary,
            // giving the label shown in the field combo.
            return GlossaryTerms.Instance.Translate(EnumCache.GetEnumDescription(invoiceReferenceNumberType));
        }

        [NotNull]
        private List<FieldItem> InitFieldItems()
        {
            // InitializeSelectedUpdateControls calls this once per layout entry, so the cache
            // makes every call return the same item instances.
            if (_items == null)
            {
                // Each item pairs a translated label with the enum member name as its column name,
                // and rows are mapped back to enum values through that name. The DelegateFieldItem
                // entries carry a factory for their editor: the five date kinds get a date format
                // combo and InvoiceCount gets a count type control. The Text item is limited to
                // the precision of the ledger entry reference column.
                _items = new List<FieldItem>
                             {
                                 new FieldItem(GetDescription(InvoiceReferenceNumberType.AssociateId), InvoiceReferenceNumberType.AssociateId.ToString(), nameof(InvoiceReferenceNumberType)),
                                 new DelegateFieldItem(GetDescription(InvoiceReferenceNumberType.InvoiceDate), InvoiceReferenceNumberType.InvoiceDate.ToString(), nameof(InvoiceReferenceNumberType), CreateDateFormatControl),
                                 new DelegateFieldItem(GetDescription(InvoiceReferenceNumberType.DueDate), InvoiceReferenceNumberType.DueDate.ToString(), nameof(InvoiceReferenceNumberType), CreateDateFormatControl),
                                 new DelegateFieldItem(GetDescription(InvoiceReferenceNumberType.InvoiceCount), InvoiceReferenceNumberType.InvoiceCount.ToString(), nameof(InvoiceReferenceNumberType), CreateInvoiceCountControl),
                                 new DelegateFieldItem(GetDescription(InvoiceReferenceNumberType.PeriodEndDate), InvoiceReferenceNumberType.PeriodEndDate.ToString(), nameof(InvoiceReferenceNumberType), CreateDateFormatControl),
                                 new FieldItem(GetDescription(InvoiceReferenceNumberType.InvoiceNumber), InvoiceReferenceNumberType.InvoiceNumber.ToString(), nameof(InvoiceReferenceNumberType)),
                                 new FieldItem(GetDescription(InvoiceReferenceNumberType.OfficeId), InvoiceReferenceNumberType.OfficeId.ToString(), nameof(InvoiceReferenceNumberType)),
                                 new FieldItem(GetDescription(InvoiceReferenceNumberType.PartnerId), InvoiceReferenceNumberType.PartnerId.ToString(), nameof(InvoiceReferenceNumberType)),
                                 new DelegateFieldItem(GetDescription(InvoiceReferenceNumberType.Today), InvoiceReferenceNumberType.Today.ToString(), nameof(InvoiceReferenceNumberType), CreateDateFormatControl),
                                 new TextFieldItem(GetDescription(InvoiceReferenceNumberType.Text), InvoiceReferenceNumberType.Text.ToString(), nameof(InvoiceReferenceNumberType), LedgerEntryEntity.ReferenceColumnDescriptor.Precision, false)
                                 {
                                     AlwaysAvailable = true
                                 },
                                 new DelegateFieldItem(GetDescription(InvoiceReferenceNumberType.FirmYearEndDate), InvoiceReferenceNumberType.FirmYearEndDate.ToString(), nameof(InvoiceReferenceNumberType), CreateDateFormatControl)
                             };
            }

            return _items;
        }

        [NotNull]
        private static InvoiceReferenceNumberCountTypeControl CreateInvoiceCountControl()
        {
            // Factory passed to the InvoiceCount item; each call returns a new control.
            return new InvoiceReferenceNumberCountTypeControl();
        }

        [NotNull]
        private CommonPreferenceCombo CreateDateFormatControl()
        {
            // Each date row gets its own combo listing the formats from InsertVariableDateForm,
            // preset to the latest choice. The subscription below is what lets a change in any
            // date row update _defaultDateValue and the preview.
            var control = new CommonPreferenceCombo
            {
                DataSource = InsertVariableDateForm.DateFormats.ToArray(),
                Value = _defaultDateValue
            };
            control.ValueChanged += dateFormatControl_ValueChanged;

            return control;
        }

        private void InitializeForm([NotNull] DefaultInvoiceReferenceNumberForm form, [CanBeNull] string layoutXml)
        {
            // Wiring and loading run only when a different form is passed; a repeat call with the
            // same form only clears the dirty flag.
            if (!ReferenceEquals(_form, form))
            {
                if (_form != null)
                {
                    // Handlers come off the previous form so it stops driving this presenter's
                    // preview and dialog result.
                    _form.UpdateControlSelectionChanged -= FormEditControlSelectionChanged;
                    _form.UpdateControlAdded -= FormEditControlSelectionChanged;
                    _form.UpdateControlRemoved -= FormEditControlSelectionChanged;
                    _form.EditControlValidating -= FormEditControlValidating;
                    _form.SeparatorChanged -= _form_SeparatorChanged;
                    _form.Saving -= _form_Saving;
                    _form.Canceling -= _form_Canceling;
                    _form.FormClosing -= _form_FormClosing;
                }

                _form = form;
                _form.SetFieldItems(InitFieldItems());
                _form.UpdateControlSelectionChanged += FormEditControlSelectionChanged;
                _form.UpdateControlAdded += FormEditControlSelectionChanged;
                _form.UpdateControlRemoved += FormEditControlSelectionChanged;
                _form.EditControlValidating += FormEditControlValidating;
                _form.SeparatorChanged += _form_SeparatorChanged;
                _form.Saving += _form_Saving;
                _form.Canceling += _form_Canceling;
                _form.FormClosing += _form_FormClosing;

                InvoiceReferenceNumberLayout layout = Firm.ParseInvoiceReferenceNumberLayout(layoutXml);
                _form.Separator = layout.Separator;

                //Magic Number -- Required since UDS stores settings as a string and wouldn't be able to distingush between no layout value and the default value.
                if (!layout.LayoutFields.Any())
                {
                    // SetValue has no case for InvoiceNumber, so this null value leaves the row's
                    // editor as created and the layout holds a single invoice number row.
                    layout.LayoutFields = new[]
                                              {
                                                  new KeyValuePair<InvoiceReferenceNumberType, string>(InvoiceReferenceNumberType.InvoiceNumber, null),
                                              };
                }

                InitializeSelectedUpdateControls(layout.LayoutFields);
                // Building the first preview sets IsDirty, which the final statement clears.
                FormatSampleText();
            }
            // Cleared last so that loading a layout, which runs FormatSampleText, does not count
            // as an unsaved change and closing an untouched dialog does not prompt.
            _form.IsDirty = false;
        }

        private void InitializeSelectedUpdateControls(IEnumerable<KeyValuePair<InvoiceReferenceNumberType, string>> layoutFields)
        {
            // The first existing row, if there is one, is removed and disposed before the layout's
            // rows are added.
            var dummyControl = _form.SelectedUpdateControls.FirstOrDefault() as MultipleUpdateFieldControl;
            if (dummyControl != null)
            {
                _form.RemoveField(dummyControl);
                dummyControl.Dispose();
            }

            // Counts every layout entry processed, reused or not, and new rows are only created
            // while the count is below the number of field items. With eleven items, the twelfth
            // entry and any later ones are skipped.
            int addedUpdateControlCount = 0;
            foreach (var layoutField in layoutFields)
            {
                string columnName = layoutField.Key.ToString();
                bool alreadyCreated = false;

                // A row whose column name matches this entry and whose field is not
                // AlwaysAvailable takes the entry's value instead of a new row being added. Text
                // is AlwaysAvailable, so its rows are never reused and each stored Text entry gets
                // a row of its own.
                foreach (MultipleUpdateFieldControl control in _form.SelectedUpdateControls)
                {
                    if (columnName == control.ValueKeyName)
                    {
                        var fieldItem = control.FieldsComboBox.SelectedItem as FieldItem;
                        if (fieldItem != null && !fieldItem.AlwaysAvailable)
                        {
                            alreadyCreated = true;
                            SetValue(control.EditControl, layoutField);
                            break;
                        }
                    }
                }

                var updateControls = InitFieldItems();
                if (!alreadyCreated && addedUpdateControlCount < updateControls.Count())
                {
                    // A new row is created through AddField. Its field is found by column name,
                    // and the selection is null when no item has that name.
                    MultipleUpdateFieldControl updateControl = _form.AddField(-1);
                    // A field is selected only when the row's combo has items; a row with an empty
                    // combo is left unselected but still receives the value.
                    if (updateControl.FieldsComboBox.Items.Count > 0)
                    {
                        updateControl.FieldsComboBox.SelectedItem = updateControls.Cast<FieldItem>().Where(item => item.ColumnName == columnName).FirstOrDefault();
                    }

                    SetValue(updateControl.EditControl, layoutField);
                }
                addedUpdateControlCount = checked(addedUpdateControlCount + 1);
            }

            // Refreshes the form once, after all rows are in place.
            _form.UpdateDisplay();
        }

        [NotNull]
        private static string SerializeLayout([NotNull] DefaultInvoiceReferenceNumberForm editMultipleUpdateForm)
        {
            // For example, separator "- " with an InvoiceNumber row and a Today row set to dd/MM
            // gives a Separator element holding -%20, then one Item with only a Key, then one Item
            // with a Key and Value dd/MM.
            var layoutElement = new XElement(LayoutTag);

            // A null or empty separator writes no Separator element.
            if (!string.IsNullOrEmpty(editMultipleUpdateForm.Separator))
            {
                // Spaces become %20; no other character is changed.
                var separatorElement = new XElement("Separator", editMultipleUpdateForm.Separator.Replace(" ", "%20"));
                layoutElement.Add(separatorElement);
            }

            foreach (MultipleUpdateFieldControl updateControl in editMultipleUpdateForm.SelectedUpdateControls)
            {
                var itemElement = new XElement("Item");
                // The row maps back to the enum through its ValueKeyName, and the Key holds the
                // member's integer value, so renumbering the enum changes what stored layouts
                // mean.
                InvoiceReferenceNumberType invoiceReferenceNumberType = Firm.GetInvoiceReferenceNumberType(updateControl.ValueKeyName);
                itemElement.Add(new XElement("Key", (int)invoiceReferenceNumberType));

                // No Value element is written when the value is null or empty, as for AssociateId,
                // InvoiceNumber, OfficeId and PartnerId rows or a blank Text row. InvoiceCount
                // always writes a number, and date rows always write a format because
                // GetDateFormat falls back to the short date pattern.
                var value = GetValue(invoiceReferenceNumberType, updateControl.EditControl);
                if (!string.IsNullOrEmpty(value))
                {
                    var escapedValue = value.Replace(" ", "%20");
                    itemElement.Add(new XElement("Value", escapedValue));
                }
                layoutElement.Add(itemElement);
            }

            return layoutElement.ToString();
        }

        /// <summary>
        /// Pushes a stored value into a row's editor. If the editor is not of the expected type, it
        /// is left as is. Kinds with no case here, such as AssociateId, InvoiceNumber, OfficeId and
        /// PartnerId, take no value.
        /// </summary>
        private static void SetValue(Control editControl, KeyValuePair<InvoiceReferenceNumberType, string> layoutField)
        {
            switch (layoutField.Key)
            {
                case InvoiceReferenceNumberType.InvoiceDate:
                case InvoiceReferenceNumberType.DueDate:
                case InvoiceReferenceNumberType.PeriodEndDate:
                case InvoiceReferenceNumberType.FirmYearEndDate:
                case InvoiceReferenceNumberType.Today:
                    var dateFormatControl = editControl as CommonPreferenceCombo;
                    if (dateFormatControl != null)
                    {
                        // A missing value falls back to the current culture's short date pattern.
                        dateFormatControl.Value = layoutField.Value ?? Formatter.CurrentCulture.DateTimeFormat.ShortDatePattern;
                    }

                    break;
                case InvoiceReferenceNumberType.InvoiceCount:
                    var invoiceReferenceCountTypeControl = editControl as InvoiceReferenceNumberCountTypeControl;
                    if (invoiceReferenceCountTypeControl != null)
                    {
                        int invoiceReferenceCountType;
                        // Parsed with the invariant culture, matching how GetValue writes it; a
                        // null or non-numeric value clears the selection.
                        if ((layoutField.Value != null) && int.TryParse(layoutField.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out invoiceReferenceCountType))
                        {
                            invoiceReferenceCountTypeControl.InvoiceReferenceNumberCountType = (InvoiceReferenceNumberCountTypes?)invoiceReferenceCountType;
                        }
                        else
                        {
                            invoiceReferenceCountTypeControl.InvoiceReferenceNumberCountType = null;
                        }
                    }

                    break;
                case InvoiceReferenceNumberType.Text:
                    var textLayoutFieldControl = editControl as TextValueControl;
                    if (textLayoutFieldControl != null)
                    {
                        // A null value shows as empty text.
                        textLayoutFieldControl.Value = layoutField.Value ?? string.Empty;
                    }

                    break;
            }
        }

        /// <summary>
        /// Counterpart of SetValue used by SerializeLayout; a null result there means no Value
        /// element.
        /// </summary>
        private static string GetValue(InvoiceReferenceNumberType type, Control editControl)
        {
            switch (type)
            {
                case InvoiceReferenceNumberType.InvoiceCount:
                    var invoiceReferenceCountTypeControl = editControl as InvoiceReferenceNumberCountTypeControl;
                    // An unset count type, or an editor of another type, is stored as 0. For
                    // example, a cleared selection serializes as "0", because GetValueOrDefault
                    // yields the enum's zero value.
                    return invoiceReferenceCountTypeControl != null ? ((int)invoiceReferenceCountTypeControl.InvoiceReferenceNumberCountType.GetValueOrDefault()).ToString(CultureInfo.InvariantCulture) : 0.ToString(CultureInfo.InvariantCulture);

                case InvoiceReferenceNumberType.InvoiceDate:
                case InvoiceReferenceNumberType.DueDate:
                case InvoiceReferenceNumberType.PeriodEndDate:
                case InvoiceReferenceNumberType.FirmYearEndDate:
                case InvoiceReferenceNumberType.Today:

                    return GetDateFormat(editControl);

                case InvoiceReferenceNumberType.Text:
                    var textLayoutFieldControl = editControl as TextValueControl;
                    if (textLayoutFieldControl != null && textLayoutFieldControl.Value != null)
                    {
                        return textLayoutFieldControl.Value.ToString();
                    }

                    break;
            }

            return null;
        }

        private void FormatSampleText()
        {
            // Marking dirty here makes every change that refreshes the preview count as unsaved,
            // so closing the dialog afterwards prompts.
            _form.IsDirty = true;
            // Serializing and then parsing the form means the preview goes through the same parser
            // as stored layouts.
            InvoiceReferenceNumberLayout layout = Firm.ParseInvoiceReferenceNumberLayout(SerializeLayout(_form));
            // The sample model supplies fixed placeholder values, so the preview shows the
            // layout's shape rather than real invoice data.
            _form.SampleText = Firm.BuildReference(layout, new SampleInvoiceReferenceModel(), FirmSettings.Instance, Formatter.CurrentCulture);
        }

        [NotNull]
        private static string GetDateFormat([NotNull] Control editControl)
        {
            // The combo's Text is read rather than its Value, and blank text falls back to the
            // culture's short date pattern.
            string dateFormat = Formatter.CurrentCulture.DateTimeFormat.ShortDatePattern;

            var combo = editControl as CommonPreferenceCombo;
            if (combo != null && !string.IsNullOrEmpty(combo.Text))
            {
                dateFormat = combo.Text;
            }

            return dateFormat;
        }

        private void FormEditControlSelectionChanged([CanBeNull] object sender, [NotNull] EventArgs e)
        {
            FormatSampleText();
        }

        private void FormEditControlValidating([CanBeNull] object sender, [NotNull] CancelEventArgs e)
        {
            FormatSampleText();
        }

        private void _form_SeparatorChanged([CanBeNull] object sender, [NotNull] EventArgs e)
        {
            FormatSampleText();
        }

        private void dateFormatControl_ValueChanged([CanBeNull] object sender, [NotNull] EventArgs e)
        {
            // This handler is attached only in CreateDateFormatControl, so the sender is always
            // one of the date combos.
            _defaultDateValue = ((CommonPreferenceCombo)sender).Text;
            FormatSampleText();
        }

        private void _form_Saving([CanBeNull] object sender, [NotNull] CancelEventArgs e)
        {
            // Setting the result and clearing dirty lets the closing handler pass through without
            // prompting.
            _form.DialogResult = DialogResult.OK;
            _form.IsDirty = false;
        }

        private void _form_Canceling([CanBeNull] object sender, [NotNull] CancelEventArgs e)
        {
            _form.DialogResult = DialogResult.Cancel;
            _form.IsDirty = false;
        }

        private void _form_FormClosing([CanBeNull] object sender, [NotNull] FormClosingEventArgs e)
        {
            // A cancellation already requested by another handler is left alone.
            if (e.Cancel)
            {
                return;
            }

            if (_form.IsDirty)
            {
                // Yes closes with OK so the layout is returned; No closes without setting OK;
                // Cancel keeps the dialog open.
                DialogResult result = _form.Prompt(StringFormatter.Format(Strings.DefaultInvoiceReferenceNumberPresenter_SavingAlert, _form.Text), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (result == DialogResult.Yes)
                {
                    _form.DialogResult = DialogResult.OK;
                }
                e.Cancel = result == DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Fixed preview data: the IDs show the upper-cased enum name, for example ASSOCIATEID;
        /// both dates are today; the invoice number is -1 and the invoice count is 1.
        /// </summary>
        private class SampleInvoiceReferenceModel : IInvoiceReferenceNumberModel
        {
            [NotNull]
            string IInvoiceReferenceNumberModel.AssociateId => InvoiceReferenceNumberType.AssociateId.ToString().ToUpper(CultureInfo.InvariantCulture);

            DateTime? IInvoiceReferenceNumberModel.DueDate => DateTime.Today;

            DateTime? IInvoiceReferenceNumberModel.InvoiceDate => DateTime.Today;

            [NotNull]
            string IInvoiceReferenceNumberModel.OfficeId => InvoiceReferenceNumberType.OfficeId.ToString().ToUpper(CultureInfo.InvariantCulture);

            [NotNull]
            string IInvoiceReferenceNumberModel.PartnerId => InvoiceReferenceNumberType.PartnerId.ToString().ToUpper(CultureInfo.InvariantCulture);

            int IInvoiceReferenceNumberModel.InvoiceNumber => -1;

            int? IInvoiceReferenceNumberModel.InvoiceCount => 1;
        }
    }
}
