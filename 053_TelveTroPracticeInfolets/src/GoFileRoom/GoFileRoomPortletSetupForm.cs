/*
 * Provides a setup dialog where the user edits a mapping through a mapping user control and picks
 * a maximum result count from a fixed list. Both settings are kept in one serialized string,
 * _state, which PackXml builds as a single-row DataSet written as XML with its schema. UnpackXml
 * reads that string back. Setting State fills the count combo box from it, while the mapping
 * control pulls its XML through a delegate that unpacks the same string. _state is rebuilt only
 * when OK is clicked, so Cancel leaves the earlier state as it was.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.Resources;

namespace TelveTro.Practice.Infolets.GoFileRoom
{
  /// <summary>
  /// Represents a form or dialog box that can be used as the setup for a Practice Manager Dashboard Portlet.
  /// </summary>
  [RememberSizeAndLocation]
  public class GoFileRoomPortletSetupForm : JalsaLiaForm
  {
    /// <summary>
    /// Serialized state from PackXml, or whatever a caller assigns to State. It stays null until
    /// State is set or OK is clicked. The delegate, State and MappingXml all read it.
    /// </summary>
    private string _state = null;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    private GoFileRoomMappingUserControl _mappingControl;
    private ComboBox _numberOfResultsComboBox;
    private CaptionLabel _numberOfResultsLabel;
    private Button _cancelButtom;
    private Button _okButton;
    private TableLayoutPanel tableLayoutPanel1;
    private FlowLayoutPanel flowLayoutPanel1;

    /// <summary>
    /// Initializes a new instance of the setup form.
    /// </summary>
    public GoFileRoomPortletSetupForm()
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();

      // The mapping control calls this delegate to get its saved data. The context argument is
      // ignored, and the mapping XML is taken from _state. When there is no state yet it returns
      // String.Empty, not null.
      _mappingControl.GetSerializedDataMethod = (MappingContext context) =>
        {
          if (!String.IsNullOrEmpty(_state))
          {
            string mappingControlXml;
            int pageSize;
            UnpackXml(_state, out mappingControlXml, out pageSize);
            return mappingControlXml;
          }
          return String.Empty;
        };

      // These are the only selectable result counts. The combo box stores ItemCount as its value
      // and shows the culture-formatted DisplayMember text.
      var itemCollection = new BindingList<ItemsToRetrieve>
        {
          new ItemsToRetrieve { ItemCount = 10 },
          new ItemsToRetrieve { ItemCount = 25 },
          new ItemsToRetrieve { ItemCount = 50 },
          new ItemsToRetrieve { ItemCount = 100 },
          new ItemsToRetrieve { ItemCount = 150 }
        };

      _numberOfResultsComboBox.DataSource = itemCollection;
      _numberOfResultsComboBox.DisplayMember = "DisplayMember";
      _numberOfResultsComboBox.ValueMember = "ItemCount";
      // Index 1 makes 25 the default, which the State setter replaces when saved state is
      // supplied.
      _numberOfResultsComboBox.SelectedIndex = 1;
    }

    /// <summary>
    /// Perform runtime translation of localized UI elements.
    /// </summary>
    public override void PerformTranslation()
    {
      base.PerformTranslation();
      _numberOfResultsLabel.Text = PortletStrings.GoFileRoomPortletSetupForm_MaximumNumberOfResults;
      _cancelButtom.Text = Strings.Cancel;
      _okButton.Text = Strings.OK;
      // The localized title template is filled with the brand string for the current UI culture.
      Text = StringFormatter.Format(PortletStrings.GoFileRoomPortletSetupForm_DialogTitle, BrandManager.GetString("GoFileRoom", Formatter.CurrentUICulture));
    }

    /// <summary>
    /// Method of the OKButton "Click" event.
    /// </summary>
    private void _okButton_Click(object sender, EventArgs e)
    {
      // SelectedValue is the bound ItemCount, set through ValueMember, so it holds an int and the
      // cast works.
      _state = PackXml(MappingContext, _mappingControl.ToXml(), (int)_numberOfResultsComboBox.SelectedValue);
      DialogResult = DialogResult.OK;
    }

    /// <summary>
    /// Method of the CancelButton "Click" event.
    /// </summary>
    private void _cancelButtom_Click(object sender, EventArgs e)
    {
      DialogResult = DialogResult.Cancel;
    }

    #region Public Properties

    /// <summary>
    /// State data of this portlet, for restorage or storage.
    /// </summary>
    public string State
    {
      get
      {
        return _state;
      }
      set
      {
        _state = value;
        if (!String.IsNullOrEmpty(_state))
        {
          string mappingControlXml;
          int pageSize;
          UnpackXml(value, out mappingControlXml, out pageSize);
          // A DropDownList combo box cannot hold free text, so assigning Text selects the item
          // whose displayed text matches, for example "25". The mapping XML unpacked here is
          // discarded, because the control fetches it through the delegate.
          _numberOfResultsComboBox.Text = pageSize.ToString(CultureInfo.InvariantCulture);
        }
      }
    }

    /// <summary>
    /// XML data from the Mapping Control on this form.
    /// </summary>
    public string MappingXml
    {
      get
      {
        if (!String.IsNullOrEmpty(_state))
        {
          string mappingControlXml;
          int pageSize;
          UnpackXml(_state, out mappingControlXml, out pageSize);
          return mappingControlXml;
        }
        // Returns null when there is no state, unlike the delegate, which returns String.Empty.
        return null;
      }
    }

    /// <summary>
    /// Maximum number of results to retrieve from the GoFileRoom.
    /// </summary>
    public int PageSize
    {
      get
      {
        // The value is parsed from the displayed text, not taken from SelectedValue. If parsing
        // fails, Int32.MinValue is returned, the same sentinel UnpackXml uses.
        string pageSizeText = _numberOfResultsComboBox.Text;
        int pageSize;
        if (Int32.TryParse(pageSizeText, NumberStyles.Integer, CultureInfo.InvariantCulture, out pageSize))
        {
          return pageSize;
        }
        return Int32.MinValue;
      }
    }

    /// <summary>
    /// Command context under which the active instance of this dialog box will operate.
    /// </summary>
    public TelveTro.Practice.Presentation.Setup.MappingContext MappingContext
    {
      get
      {
        return _mappingControl.MappingContext;
      }
      set
      {
        _mappingControl.MappingContext = value;
      }
    }

    #endregion

    /// <summary>
    /// Pack up Xml into a string with Mapping Control Xml and Page Size using DataSet XML serialization.
    /// </summary>
    /// <param name="mappingContext">Context in which the Mapping Control will be used.</param>
    /// <param name="mappingControlXml">Mapping Control Xml.</param>
    /// <param name="pageSize">Maximum number of records to retrieve from the Data Service.</param>
    /// <returns>A string of serialized state.</returns>
    public static string PackXml(MappingContext mappingContext, string mappingControlXml, int pageSize)
    {
      // The invariant locale keeps the serialized form independent of the user's culture settings.
      DataSet dataSet = new DataSet
      {
        Locale = CultureInfo.InvariantCulture
      };

      DataTable portletMappingTable =
        dataSet.Tables.Add("GoFileRoomPortletIndexMapping");
      portletMappingTable.Columns.Add("Context");
      portletMappingTable.Columns.Add("MappingControlXml");
      // The int column type makes the DataTable convert the invariant-formatted string added below
      // back into an int.
      portletMappingTable.Columns.Add("PageSize", typeof (int));

      // Context is written but UnpackXml never reads it back.
      portletMappingTable.Rows.Add(new object[] {mappingContext.ToString(), mappingControlXml, pageSize.ToString(CultureInfo.InvariantCulture)});

      MemoryStream stream = new MemoryStream();
      // WriteSchema embeds the column types in the XML, so ReadXml restores PageSize as an int.
      // Without the schema, the cast in UnpackXml would meet a string.
      dataSet.WriteXml(stream, XmlWriteMode.WriteSchema);

      byte[] bits = stream.ToArray();
      return Encoding.UTF8.GetString(bits);
    }

    /// <summary>
    /// Unpack serialized state, gathering the state data of this form.
    /// </summary>
    /// <param name="xml">Serialized state.</param>
    /// <param name="mappingControlXml">Mapping Control Xml.</param>
    /// <param name="pageSize">Maximum number of records to retrieve from the Data Service.</param>
    public static void UnpackXml(string xml, out string mappingControlXml, out int pageSize)
    {
      // These defaults survive when the table has no rows or lacks a column. In that case the
      // caller gets null XML and Int32.MinValue.
      mappingControlXml = null;
      pageSize = int.MinValue;

      DataSet dataSet = new DataSet
      {
        Locale = CultureInfo.InvariantCulture
      };
      dataSet.ReadXml(new StringReader(xml));

      // The lookup relies on the table name that PackXml writes, and the next line reads its rows
      // without a null check.
      DataTable portletMappingTable = dataSet.Tables["GoFileRoomPortletIndexMapping"];
      if (portletMappingTable.Rows.Count > 0)
      {
        // Only the first row is used, matching the single row PackXml adds.
        DataRow portletMappingRow = portletMappingTable.Rows[0];
        if (portletMappingTable.Columns.Contains("MappingControlXml"))
        {
          // The as cast gives null for a DBNull cell instead of throwing.
          mappingControlXml = portletMappingRow["MappingControlXml"] as string;
        }
        if (portletMappingTable.Columns.Contains("PageSize"))
        {
          // This direct cast depends on the schema that PackXml embedded.
          pageSize = (int)portletMappingRow["PageSize"];
        }
      }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // components is disposed only on an explicit dispose, not during finalization.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      _mappingControl = new GoFileRoomMappingUserControl();
      _numberOfResultsComboBox = new ComboBox();
      _numberOfResultsLabel = new CaptionLabel();
      _cancelButtom = new Button();
      _okButton = new Button();
      tableLayoutPanel1 = new TableLayoutPanel();
      flowLayoutPanel1 = new FlowLayoutPanel();
      tableLayoutPanel1.SuspendLayout();
      flowLayoutPanel1.SuspendLayout();
      SuspendLayout();
      // 
      // _mappingControl
      // 
      tableLayoutPanel1.SetColumnSpan(_mappingControl, 3);
      _mappingControl.Dock = DockStyle.Fill;
      _mappingControl.Location = new System.Drawing.Point(8, 8);
      _mappingControl.Margin = new Padding(0);
      _mappingControl.Name = "_mappingControl";
      _mappingControl.Size = new System.Drawing.Size(723, 419);
      _mappingControl.TabIndex = 0;
      // 
      // _numberOfResultsComboBox
      // 
      _numberOfResultsComboBox.Dock = DockStyle.Fill;
      _numberOfResultsComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
      _numberOfResultsComboBox.FormattingEnabled = true;
      _numberOfResultsComboBox.Location = new System.Drawing.Point(153, 430);
      _numberOfResultsComboBox.Name = "_numberOfResultsComboBox";
      _numberOfResultsComboBox.Size = new System.Drawing.Size(110, 21);
      _numberOfResultsComboBox.TabIndex = 1;
      // 
      // _numberOfResultsLabel
      // 
      _numberOfResultsLabel.AutoSize = true;
      _numberOfResultsLabel.Dock = DockStyle.Fill;
      _numberOfResultsLabel.Location = new System.Drawing.Point(10, 427);
      _numberOfResultsLabel.Margin = new Padding(2, 0, 3, 0);
      _numberOfResultsLabel.Name = "_numberOfResultsLabel";
      _numberOfResultsLabel.Size = new System.Drawing.Size(137, 28);
      _numberOfResultsLabel.TabIndex = 2;
      _numberOfResultsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // _cancelButtom
      // 
      _cancelButtom.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
      _cancelButtom.AutoSize = true;
      _cancelButtom.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      _cancelButtom.DialogResult = DialogResult.Cancel;
      _cancelButtom.Location = new System.Drawing.Point(388, 3);
      _cancelButtom.Margin = new Padding(3, 3, 2, 3);
      _cancelButtom.MinimumSize = new System.Drawing.Size(75, 23);
      _cancelButtom.Name = "_cancelButtom";
      _cancelButtom.Size = new System.Drawing.Size(75, 23);
      _cancelButtom.TabIndex = 3;
      _cancelButtom.UseVisualStyleBackColor = true;
      _cancelButtom.Click += new EventHandler(_cancelButtom_Click);
      // 
      // _okButton
      // 
      _okButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
      _okButton.AutoSize = true;
      _okButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      _okButton.Location = new System.Drawing.Point(307, 3);
      _okButton.MinimumSize = new System.Drawing.Size(75, 23);
      _okButton.Name = "_okButton";
      _okButton.Size = new System.Drawing.Size(75, 23);
      _okButton.TabIndex = 4;
      _okButton.UseVisualStyleBackColor = true;
      _okButton.Click += new EventHandler(_okButton_Click);
      // 
      // tableLayoutPanel1
      // 
      tableLayoutPanel1.ColumnCount = 5;
      tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
      tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
      tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20F));
      tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 80F));
      tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
      tableLayoutPanel1.Controls.Add(_numberOfResultsLabel, 1, 2);
      tableLayoutPanel1.Controls.Add(_numberOfResultsComboBox, 2, 2);
      tableLayoutPanel1.Controls.Add(_mappingControl, 1, 1);
      tableLayoutPanel1.Controls.Add(flowLayoutPanel1, 3, 2);
      tableLayoutPanel1.Dock = DockStyle.Fill;
      tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
      tableLayoutPanel1.Name = "tableLayoutPanel1";
      tableLayoutPanel1.RowCount = 4;
      tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 8F));
      tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
      tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
      tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 8F));
      tableLayoutPanel1.Size = new System.Drawing.Size(740, 463);
      tableLayoutPanel1.TabIndex = 5;
      // 
      // flowLayoutPanel1
      // 
      flowLayoutPanel1.AutoSize = true;
      flowLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      flowLayoutPanel1.Controls.Add(_cancelButtom);
      flowLayoutPanel1.Controls.Add(_okButton);
      flowLayoutPanel1.Dock = DockStyle.Fill;
      flowLayoutPanel1.FlowDirection = FlowDirection.RightToLeft;
      flowLayoutPanel1.Location = new System.Drawing.Point(266, 427);
      flowLayoutPanel1.Margin = new Padding(0);
      flowLayoutPanel1.Name = "flowLayoutPanel1";
      flowLayoutPanel1.Size = new System.Drawing.Size(465, 28);
      flowLayoutPanel1.TabIndex = 6;
      // 
      // GoFileRoomPortletSetupForm
      // 
      AcceptButton = _okButton;
      AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      CancelButton = _cancelButtom;
      ClientSize = new System.Drawing.Size(740, 463);
      Controls.Add(tableLayoutPanel1);
      MaximizeBox = false;
      MinimizeBox = false;
      MinimumSize = new System.Drawing.Size(756, 501);
      Name = "GoFileRoomPortletSetupForm";
      SizeGripStyle = SizeGripStyle.Hide;
      StartPosition = FormStartPosition.CenterParent;
      Controls.SetChildIndex(tableLayoutPanel1, 0);
      tableLayoutPanel1.ResumeLayout(false);
      tableLayoutPanel1.PerformLayout();
      flowLayoutPanel1.ResumeLayout(false);
      flowLayoutPanel1.PerformLayout();
      ResumeLayout(false);
    }

    /// <summary>
    /// Row type for the count list. DisplayMember formats ItemCount with the current culture, and
    /// its third argument is passed as true.
    /// </summary>
    internal class ItemsToRetrieve
    {
      public int ItemCount { get; set; }
      public string DisplayMember { get { return Formatter.FormatInteger(ItemCount, Formatter.CurrentCulture, true); } }
    }
    #endregion
  }
}
