/*
 * Builds an ActiveReports report from a list of layout sections and a composed-invoice XML string,
 * and binds each text control to the XML element that has the control's name. The constructor
 * imports each section with a relative "../" path that reflects how many group levels the section
 * sits above the Detail_Table record. It also adds hidden twin controls (rich text for plain,
 * plain for rich), a free-text box and a suppress box, and records the original grow, shrink and
 * visibility settings. At run time FetchData remembers the current XML record node. Each section's
 * Format handler reads the suppress and free-text values, then either hides the section, shows
 * only the free text, or restores the originals and picks the RTF or plain twin for each control.
 * Static helpers also detect whether an output format is numeric or date and reformat raw values
 * with it.
 */
namespace TelveTro.Practice.Reports.Custom
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Text;
    using System.Xml;
    using TelveTro.Common;
    using TelveTro.PracticeSchema;
    using TelveTro.PracticeSchema.Enumerations;
    using TelveTro.PracticeSchema.TableModules;
    using DataDynamics.ActiveReports;
    using DataDynamics.ActiveReports.DataSources;
    using CustomLayout;

    using Section = DataDynamics.ActiveReports.Section;

    public class CustomReportInvoiceComposed : BrandedReport
    {
        #region Constants
        /// <summary>
        /// Element under each record or group node that a group header uses as its DataField, so a
        /// new group starts when this value changes.
        /// </summary>
        private const string KeyName = "key";
        /// <summary>
        /// Element read into the hidden free-text data box; a non-empty value turns the whole
        /// section into one rich text block.
        /// </summary>
        private const string FreeTextName = "free_text";
        /// <summary>
        /// The suppress element name depends on the section type and is chosen by
        /// GetSuppressDataField; any value other than empty or "false" hides the section for that
        /// record.
        /// </summary>
        private const string SuppressHeaderName = "suppress_header";
        private const string SuppressFooterName = "suppress_footer";
        private const string SuppressDetailName = "suppress";
        /// <summary>
        /// Repeated once for each level a section sits above the detail record, e.g. "../../" for
        /// two levels.
        /// </summary>
        private const string UpOneNodeOperator = "../";
        /// <summary>
        /// These suffixes name the helper controls added beside each data control.
        /// ControlIsForSupport uses all five to tell helpers from data controls, so a data control
        /// whose name ends in one of them is treated as a helper.
        /// </summary>
        private const string RichTextBoxSuffix = "_Rtf";
        private const string TextBoxSuffix = "_Txt";
        private const string FreeTextBoxSuffix = "_FreeText";
        private const string FreeTextBoxDataSuffix = "_FreeText_Data";
        private const string SuppressSectionTextBoxSuffix = "_SuppressSection";
        #endregion

        #region Fields
        /// <summary>
        /// Holds the composed invoice XML; FetchData uses its NodeList and CurrentPosition to find
        /// the current record.
        /// </summary>
        private readonly XMLDataSource _xmlDataSource;
        /// <summary>
        /// Detail_Table node of the record being fetched; it is null until the first FetchData, and
        /// while it is null FixMisinterpretedData does nothing.
        /// </summary>
        private XmlNode _currentFetchedDetailNode;
        /// <summary>
        /// Grow and shrink settings for each section name as imported; free-text mode forces both
        /// to true, so these are restored whenever a record has no free text.
        /// </summary>
        private readonly Dictionary<string, bool> _originalSectionCanGrow = new Dictionary<string, bool>();
        private readonly Dictionary<string, bool> _originalSectionCanShrink = new Dictionary<string, bool>();
        /// <summary>
        /// Visibility for each control name, captured after all helper controls are added;
        /// free-text mode hides controls, and SetSectionDataControlVisibility puts the data
        /// controls back from these values.
        /// </summary>
        private readonly Dictionary<string, bool> _originalControlVisible = new Dictionary<string, bool>();
        #endregion

        #region Constructor
        internal CustomReportInvoiceComposed(List<ReportSection> reportSections, string invoiceComposedData, CustomReportLayout customLayout)
            : base(customLayout)
        {
            // The print width comes from the layout and is also used as the width of each
            // free-text box.
            PrintWidth = customLayout.Report.PrintWidth;

            // The count treats the list as headers, then detail, then footers, so 2n+1 sections
            // give n+1 levels. With 5 sections numberOfSections is 3 and the running count is 1,
            // 2, 3, 2, 1, so the levels passed are 2, 1, 0, 1, 2 and the paths are "../../",
            // "../", "", "../", "../../".
            var numberOfSections = (reportSections.Count - 1) / 2 + 1;
            var distanceFromDetail = 0;
            foreach (var customSection in reportSections)
            {
                var section = customSection.Section;
                distanceFromDetail += section.Type == SectionType.GroupHeader || section.Type == SectionType.Detail ? 1 : -1;
                ImportSection(section, numberOfSections - distanceFromDetail);
            }

            // Each Detail_Table element anywhere in the XML becomes one record; the fields of
            // enclosing groups are reached through the relative paths built above.
            _xmlDataSource = new XMLDataSource { RecordsetPattern = "//Detail_Table" };
            _xmlDataSource.LoadXML(invoiceComposedData);
            DataSource = _xmlDataSource;

            FetchData += CustomReportInvoiceComposed_FetchData;
        }
        #endregion

        #region Static Public Methods
        /// <summary>
        /// Returns the hidden rich text twin that SetUpComposedControls made for a text box; the
        /// cast throws if the control with that name is not a RichTextBox.
        /// </summary>
        internal static RichTextBox GetRichTextBox(Section section, TextBox textBox)
        {
            return (RichTextBox)section.Controls[textBox.Name + RichTextBoxSuffix];
        }

        /// <summary>
        /// Formats the specified text using the specified output format, only if the dataType
        /// can be parsed. If not, or if outputFormat is empty, just returns textValue as is.
        /// </summary>
        public static string GetFormattedText(string textValue, CustomFormulaDataType dataType, string outputFormat)
        {
            // Null or empty input gives an empty string, whatever the data type.
            if (string.IsNullOrEmpty(textValue))
            {
                return string.Empty;
            }

            // Parsing and formatting both use the current culture; if parsing fails, the text
            // falls through and is returned unchanged.
            if (dataType == CustomFormulaDataType.Numeric)
            {
                decimal decimalValue;
                if (CurrentCulture.TryParseDecimal(textValue, out decimalValue))
                {
                    return CurrentCulture.FormatWithARMask(outputFormat, decimalValue);
                }
            }
            else if (dataType == CustomFormulaDataType.Date)
            {
                DateTime dateValue;
                if (CurrentCulture.TryParseDateTime(textValue, out dateValue))
                {
                    return CurrentCulture.FormatWithARMask(outputFormat, dateValue);
                }
            }

            //not parseable or not decimal/datetime
            return textValue;
        }

        /// <summary>
        /// Null or empty formats give String. Numeric is tried before Date, so a format that
        /// changes both a number and a date counts as Numeric.
        /// </summary>
        public static CustomFormulaDataType GetOutputFormatDataType(string outputFormat)
        {
            if (!string.IsNullOrEmpty(outputFormat))
            {
                //Check if the output format matches a number pattern
                if (OutputFormatMatchesDataType(outputFormat, 1.0m))
                {
                    return CustomFormulaDataType.Numeric;
                }

                //Check if it matches a date pattern
                if (OutputFormatMatchesDataType(outputFormat, DateTime.MinValue))
                {
                    return CustomFormulaDataType.Date;
                }
            }
            return CustomFormulaDataType.String;
        }

        /// <summary>
        /// A format fits a type when formatting a sample value with it gives text other than the
        /// format itself; e.g. "0.00" applied to 1.0 gives "1.00", so it fits numbers. A format the
        /// formatter rejects with FormatException counts as not fitting.
        /// </summary>
        private static bool OutputFormatMatchesDataType(string outputFormat, object dataValue)
        {
            try
            {
                //Evaluates into 'decimal number output format' -> '1.0000'
                var formattedString = InvariantCulture.Format("{0:" + outputFormat + "}", dataValue);
                if (formattedString != outputFormat)
                {
                    return true;
                }
            }
            catch (FormatException)
            {
            }

            return false;
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// distanceFromDetail here is the number of levels above the detail record, as computed in
        /// the constructor.
        /// </summary>
        private void ImportSection(Section source, int distanceFromDetail)
        {
            // The new section keeps the source's type and name; every helper control lookup later
            // uses the section name as a prefix.
            var section = Sections.Add(source.Type, source.Name);
            CopySectionProperties(source, section);

            var path = GetPathFromDetail(distanceFromDetail);
            var groupHeaderSection = section as GroupHeader;
            if (groupHeaderSection != null)
            {
                // Grouping breaks on the key element of this section's group node.
                groupHeaderSection.DataField = path + KeyName;
            }
            // Helpers are added after the controls are copied, so twins are built from the copied
            // controls, and before the snapshot below, so the snapshot includes them.
            SetUpComposedControls(section, path);
            CreateFreeFormRichTextBox(section, path, PrintWidth);
            CreateSuppressTextBox(section, path);

            // These snapshots are taken once per section and are the values later records are
            // reset to.
            _originalSectionCanShrink[section.Name] = section.CanShrink;
            _originalSectionCanGrow[section.Name] = section.CanGrow;

            // Helpers are recorded too: rich and plain twins as hidden, the free-text and suppress
            // boxes as visible.
            foreach (ARControl control in section.Controls)
            {
                _originalControlVisible[control.Name] = control.Visible;
            }

            // Every section decides in Format what to show for each record; group footers decide
            // again in BeforePrint.
            section.Format += Section_Format;
            if (section.Type == SectionType.GroupFooter)
            {
                section.BeforePrint += GroupFooter_BeforePrint;
            }
        }

        /// <summary>
        /// Binds to the path plus suppress, suppress_header or suppress_footer, depending on the
        /// section type; for other section types the field is the path alone. The box starts
        /// visible, and Section_Format hides it once the section is shown.
        /// </summary>
        private static void CreateSuppressTextBox(Section section, string path)
        {
            var suppressTextBox = new TextBox
            {
                Name = section.Name + SuppressSectionTextBoxSuffix,
                DataField = path + GetSuppressDataField(section.Type),
                CanGrow = false,
                CanShrink = true,
                Visible = true
            };
            section.Controls.Add(suppressTextBox);
        }

        /// <summary>
        /// The rich box spans the full print width and the section height, has a white background
        /// and is brought to front, so when shown it covers the layout. It is not bound here;
        /// Format fills its RTF from the separate hidden text box bound to the path plus free_text.
        /// </summary>
        private static void CreateFreeFormRichTextBox(Section section, string path, float printWidth)
        {
            var freeTextBox = new RichTextBox
            {
                Name = section.Name + FreeTextBoxSuffix,
                Width = printWidth,
                Height = section.Height,
                CanGrow = true,
                CanShrink = true,
                BackColor = Color.White,
                Visible = true
            };
            freeTextBox.BringToFront();
            section.Controls.Add(freeTextBox);

            var freeTextData = new TextBox
            {
                Name = section.Name + FreeTextBoxDataSuffix,
                DataField = path + FreeTextName,
                Visible = false
            };
            section.Controls.Add(freeTextData);
        }

        /// <summary>
        /// Binds every text box, label and rich text box to the element named after the control
        /// under this section's path; e.g. a text box named Total one level above detail reads
        /// "../Total". Each gets a hidden twin of the other kind with the same position, size,
        /// colours, font, binding and borders, so Format can show whichever suits the fetched text.
        /// </summary>
        private static void SetUpComposedControls(Section section, string path)
        {
            var newControls = new List<ARControl>();

            foreach (ARControl currentControl in section.Controls)
            {
                var textBox = currentControl as TextBox;
                if (textBox != null)
                {
                    textBox.DataField = path + textBox.Name;

                    // A conventional formula in the tag is cleared because the value now comes
                    // from the XML; other tags are left as they are.
                    var tag = (string)textBox.Tag;
                    if (!string.IsNullOrEmpty(tag) && CustomFormula.IsConventionalFormula(tag))
                    {
                        textBox.SetFormula(string.Empty, string.Empty);
                    }

                    // Summaries are turned off so the box shows the fetched value as it is.
                    textBox.SummaryType = DataDynamics.ActiveReports.SummaryType.None;

                    var richTextBox = new RichTextBox
                    {
                        Name = textBox.Name + RichTextBoxSuffix,
                        Size = textBox.Size,
                        Location = textBox.Location,
                        ForeColor = textBox.ForeColor,
                        BackColor = textBox.BackColor,
                        Font = textBox.Font,
                        CanGrow = textBox.CanGrow,
                        CanShrink = textBox.CanShrink,
                        DataField = textBox.DataField,
                        Multiline = textBox.MultiLine,
                        Visible = false
                    };
                    CopyControlBorders(textBox, richTextBox);

                    newControls.Add(richTextBox);
                }
                else
                {
                    var label = currentControl as Label;
                    if (label != null)
                    {
                        label.DataField = path + label.Name;

                        var tag = (string)label.Tag;
                        if (!string.IsNullOrEmpty(tag) && CustomFormula.IsConventionalFormula(tag))
                        {
                            label.Tag = string.Empty;
                            label.Text = string.Empty;
                        }

                        var richTextBox = new RichTextBox
                        {
                            Name = label.Name + RichTextBoxSuffix,
                            Size = label.Size,
                            Location = label.Location,
                            ForeColor = label.ForeColor,
                            BackColor = label.BackColor,
                            Font = label.Font,
                            DataField = label.DataField,
                            Multiline = label.MultiLine,
                            Visible = false
                        };
                        CopyControlBorders(label, richTextBox);

                        newControls.Add(richTextBox);
                    }
                    else
                    {
                        var richTextBox = currentControl as RichTextBox;
                        if (richTextBox != null)
                        {
                            currentControl.DataField = path + currentControl.Name;

                            var tag = (string)richTextBox.Tag;
                            if (!string.IsNullOrEmpty(tag) && CustomFormula.IsConventionalFormula(tag))
                            {
                                richTextBox.Tag = string.Empty;
                                richTextBox.Text = string.Empty;
                            }

                            var normalTextBox = new TextBox
                            {
                                Name = richTextBox.Name + TextBoxSuffix,
                                Size = richTextBox.Size,
                                Location = richTextBox.Location,
                                ForeColor = richTextBox.ForeColor,
                                BackColor = richTextBox.BackColor,
                                Font = richTextBox.Font,
                                CanGrow = richTextBox.CanGrow,
                                CanShrink = richTextBox.CanShrink,
                                DataField = richTextBox.DataField,
                                MultiLine = richTextBox.Multiline,
                                Visible = false
                            };
                            CopyControlBorders(richTextBox, normalTextBox);

                            newControls.Add(normalTextBox);
                        }
                    }
                }
            }

            // New twins are collected during the loop and added afterwards, so the collection
            // being enumerated is not changed.
            var controls = new ARControl[newControls.Count];
            newControls.CopyTo(controls);
            section.Controls.AddRange(controls);
        }

        /// <summary>
        /// The array holds references to the source's control objects, and those same objects are
        /// added to the new section before they are rebound.
        /// </summary>
        private static void CopySectionProperties(Section source, Section section)
        {
            section.BackColor = source.BackColor;
            section.CanGrow = source.CanGrow;
            section.CanShrink = source.CanShrink;
            section.Height = source.Height;
            section.Visible = source.Visible;

            var controls = new ARControl[source.Controls.Count];
            source.Controls.CopyTo(controls, 0);

            section.Controls.AddRange(controls);
        }

        private static void CopyControlBorders(ARControl source, ARControl target)
        {
            target.Border.BottomColor = source.Border.BottomColor;
            target.Border.BottomStyle = source.Border.BottomStyle;
            target.Border.TopColor = source.Border.TopColor;
            target.Border.TopStyle = source.Border.TopStyle;
            target.Border.LeftColor = source.Border.LeftColor;
            target.Border.LeftStyle = source.Border.LeftStyle;
            target.Border.RightColor = source.Border.RightColor;
            target.Border.RightStyle = source.Border.RightStyle;
        }

        /// <summary>
        /// Any type other than Detail, GroupHeader or GroupFooter gets an empty name.
        /// </summary>
        private static string GetSuppressDataField(SectionType type)
        {
            switch (type)
            {
                case SectionType.Detail:
                    return SuppressDetailName;
                case SectionType.GroupHeader:
                    return SuppressHeaderName;
                case SectionType.GroupFooter:
                    return SuppressFooterName;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Returns "../" repeated distanceFromDetail times; zero or a negative count gives an empty
        /// path.
        /// </summary>
        private static string GetPathFromDetail(int distanceFromDetail)
        {
            var result = new StringBuilder();
            for (var i = 0; i < distanceFromDetail; i++)
            {
                result.Append(UpOneNodeOperator);
            }
            return result.ToString();
        }

        /// <summary>
        /// Free-text mode lets the section grow and shrink to fit the rich text.
        /// </summary>
        private static void ConvertToFreeFormTextSection(Section section)
        {
            section.CanShrink = true;
            section.CanGrow = true;

            foreach (ARControl control in section.Controls)
            {
                // Loads the free text as RTF. Every other control is then hidden so only the
                // free text prints.
                if (control.Name == section.Name + FreeTextBoxSuffix && control is RichTextBox)
                {
                    var freeTextSource = section.Controls[section.Name + FreeTextBoxDataSuffix] as TextBox;
                    if (freeTextSource != null)
                    {
                        ((RichTextBox)control).RTF = freeTextSource.Text;
                    }
                }

                // Only the free-text box is left as it is, so it stays visible.
                if (control.Name != section.Name + FreeTextBoxSuffix)
                {
                    control.Visible = false;
                }
            }
        }

        /// <summary>
        /// Helper controls are recognised only by name suffix, compared ordinally.
        /// </summary>
        private static bool ControlIsForSupport(string controlName)
        {
            return StringOrdinal.EndsWith(controlName, RichTextBoxSuffix) || StringOrdinal.EndsWith(controlName, TextBoxSuffix)
                || StringOrdinal.EndsWith(controlName, FreeTextBoxSuffix) || StringOrdinal.EndsWith(controlName, FreeTextBoxDataSuffix)
                || StringOrdinal.EndsWith(controlName, SuppressSectionTextBoxSuffix);
        }

        /// <summary>
        /// Chooses between a data control and its _Rtf twin and does nothing if the twin is
        /// missing. The pair counts as shown if either one is visible, and then exactly one stays
        /// visible: the twin when the text starts with {\rtf, otherwise the control. E.g. the text
        /// "{\rtf1 ..." on a visible text box hides the box and shows the twin.
        /// </summary>
        private static void ShowAppropriateDataControls(Section section, ARControl control, string text)
        {
            var richTextBox = section.Controls[control.Name + RichTextBoxSuffix] as RichTextBox;
            if (richTextBox == null)
            {
                return;
            }

            var controlIsRtf = StringIsRtf(text);

            if (controlIsRtf && section.Type == SectionType.GroupFooter)
            {
                //Since there is a special difference for the rtf version of the footer values, have to force it here.
                richTextBox.RTF = text;
            }

            var shown = control.Visible || richTextBox.Visible;
            control.Visible = shown && !controlIsRtf;
            richTextBox.Visible = shown && controlIsRtf;
        }

        /// <summary>
        /// Runs that choice for each data text box and label. For data rich text boxes in group
        /// footers, it loads the RTF from the _Txt twin's text instead. Helpers are skipped so
        /// twins are never treated as data controls.
        /// </summary>
        private static void ShowAppropriateDataControls(Section section)
        {
            foreach (ARControl control in section.Controls)
            {
                if (ControlIsForSupport(control.Name))
                {
                    continue;
                }

                var textBox = control as TextBox;
                if (textBox != null)
                {
                    ShowAppropriateDataControls(section, control, textBox.Text);
                }
                else
                {
                    var label = control as Label;
                    if (label != null)
                    {
                        ShowAppropriateDataControls(section, control, label.Text);
                    }
                    else
                    {
                        var controlIsRtf = control as RichTextBox;
                        if (controlIsRtf != null && section.Type == SectionType.GroupFooter)
                        {
                            textBox = section.Controls[control.Name + TextBoxSuffix] as TextBox;
                            if (textBox != null)
                            {
                                controlIsRtf.RTF = textBox.Text;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// RTF is detected only by a leading {\rtf, compared ordinally; null or empty text is not
        /// RTF.
        /// </summary>
        private static bool StringIsRtf(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }
            return StringOrdinal.StartsWith(value, "{\\rtf");
        }

        /// <summary>
        /// Restores each data control's captured visibility, undoing what free-text mode hid for an
        /// earlier record; helper controls keep whatever state they have.
        /// </summary>
        private void SetSectionDataControlVisibility(Section section)
        {
            var sectionIsComposableInvoice = section.IsComposableInvoiceSection();
            foreach (ARControl control in section.Controls)
            {
                if (!ControlIsForSupport(control.Name))
                {
                    bool originalVisibility;
                    if (_originalControlVisible.TryGetValue(control.Name, out originalVisibility))
                    {
                        control.Visible = originalVisibility;
                    }

                    // Only controls that end up visible, in sections the extension marks as
                    // composable invoice sections, are checked.
                    if (control.Visible && sectionIsComposableInvoice)
                    {
                        FixMisinterpretedData(section, control);
                    }
                }
            }
        }

        /// <summary>
        /// Fixes the rare scenario where asssociated numeric class data of type number or percentage is misinterpreted as dateTime.
        /// </summary>
        private void FixMisinterpretedData(Section section, ARControl control)
        {
            // Applies only to text boxes, and only after a record has been fetched.
            var textBox = control as TextBox;
            if (textBox == null || _currentFetchedDetailNode == null)
            {
                return;
            }

            var format = textBox.OutputFormat;
            // Runs only when the shown text is exactly the output format string.
            if (string.IsNullOrEmpty(format) || textBox.Text != format)
            {
                return;
            }

            // Maps the section's group level to the XML element that holds its values: level 2 to
            // Group_Table_1, up to level 5 to Group_Table_4; any other level uses Detail_Table.
            var tableNodeName = section.GroupLevel() switch
            {
                5 => "Group_Table_4",
                4 => "Group_Table_3",
                3 => "Group_Table_2",
                2 => "Group_Table_1",
                _ => "Detail_Table"
            };

            // Walks up from the current record, starting with the record itself, to the nearest
            // node with that name; if none is found nothing changes.
            var detailTableNode = _currentFetchedDetailNode;
            while (detailTableNode != null && detailTableNode.Name != tableNodeName)
            {
                detailTableNode = detailTableNode.ParentNode;
            }

            if (detailTableNode != null)
            {
                // The first child named like the text box supplies the raw value, which is
                // reformatted using the type inferred from the format.
                foreach (XmlNode detailRecordNode in detailTableNode.ChildNodes)
                {
                    if (detailRecordNode.Name == textBox.Name)
                    {
                        var outputFormatDataType = GetOutputFormatDataType(format);
                        textBox.Text = GetFormattedText(detailRecordNode.InnerText, outputFormatDataType, format);
                        break;
                    }
                }
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// CurrentPosition indexes NodeList, so the stored node is the Detail_Table element of the
        /// record being fetched.
        /// </summary>
        private void CustomReportInvoiceComposed_FetchData(object sender, FetchEventArgs eArgs)
        {
            _currentFetchedDetailNode = _xmlDataSource.NodeList[_xmlDataSource.CurrentPosition];
        }

        private void Section_Format(object sender, EventArgs e)
        {
            var section = sender as Section;
            if (section == null)
            {
                return;
            }

            // Sections without the suppress box are left as they are.
            var suppressSection = section.Controls[section.Name + SuppressSectionTextBoxSuffix] as TextBox;
            if (suppressSection == null)
            {
                return;
            }

            // Only an empty suppress value or exactly "false" keeps the section; any other text,
            // e.g. "true" or "1", hides it for this record.
            section.Visible = String.IsNullOrEmpty(suppressSection.Text) || suppressSection.Text == "false";
            if (!section.Visible)
            {
                return;
            }
            // The suppress box is hidden after its text is read, so it never prints in a visible
            // section.
            suppressSection.Visible = false;

            var freeTextBox = section.Controls[section.Name + FreeTextBoxSuffix] as RichTextBox;
            if (freeTextBox == null)
            {
                return;
            }

            var freeText = section.Controls[section.Name + FreeTextBoxDataSuffix] as TextBox;
            if (freeText == null)
            {
                return;
            }

            // Non-empty free text replaces the section's layout. Otherwise the imported grow,
            // shrink and visibility settings are restored, because an earlier record may have
            // changed them.
            freeTextBox.Visible = !string.IsNullOrEmpty(freeText.Text);
            if (freeTextBox.Visible)
            {
                ConvertToFreeFormTextSection(section);
            }
            else
            {
                section.CanShrink = _originalSectionCanShrink[section.Name];
                section.CanGrow = _originalSectionCanGrow[section.Name];

                // Visibility must be restored before twins are chosen, because the choice treats a
                // pair as shown when either member is visible.
                SetSectionDataControlVisibility(section);
                ShowAppropriateDataControls(section);
            }
        }

        /// <summary>
        /// Group footers repeat the RTF or plain choice before printing, unless they are showing
        /// free text; this also reloads rich boxes from their _Txt twins.
        /// </summary>
        private static void GroupFooter_BeforePrint(object sender, EventArgs e)
        {
            var section = (Section)sender;
            var freeTextBox = section.Controls[section.Name + FreeTextBoxSuffix] as RichTextBox;
            if (freeTextBox != null && freeTextBox.Visible)
            {
                return;
            }
            ShowAppropriateDataControls(section);
        } 
        #endregion
    }
}
