/*
 * Single-row import progress display showing a caption, the expected total, the imported count,
 * the error count, a records-per-second rate and a progress bar. Setting Value repaints at once.
 * ErrorCount only updates its label and starts a one-second timer, whose tick stops the timer and
 * repaints. Rate is measured from the first positive Value to the latest Value change. ToString
 * gives the same figures as one invariant-culture sentence.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using JetBrains.Annotations;
using DateTime = System.DateTime;

namespace TelveTro.Practice.Presentation.Main.Import;

internal class ImportStatus : UserControl
{
	// ========================== Instance Fields ============================
	private int _errorCount;
	private int _value;
	/// <summary>
	/// MinValue means no positive Value has been seen yet, and Rate returns zero until then.
	/// </summary>
	private DateTime _startTime = DateTime.MinValue;
	private DateTime _lastChange = DateTime.Now;
	// =================================== CTOR ==============================
	public ImportStatus()
	{
		//
		// Required for Windows Form Designer support
		//
		InitializeComponent();
		// _value and _errorCount are already 0, so those two setters return without doing
		// anything. Only Maximum = 0 takes effect, hiding the bar and setting its label.
		ResetText();
		Maximum = 0;
		Value = 0;
		ErrorCount = 0;
	}

	// =============================== Methods ===============================
	public override string ToString()
	{
        // The plural suffix is added only for counts above 1, so 0 and 1 both read "record". The
        // record suffix {2} is reused after the rate.
        return Common.StringFormatter.Format("Imported {0} of {1} record{2} with {3} error{4} at {5} record{2}/second.",
                                             Common.Formatter.FormatInteger(Value, CultureInfo.InvariantCulture, true),
                                             Common.Formatter.FormatInteger(Maximum, CultureInfo.InvariantCulture, true), Maximum > 1 ? "s" : string.Empty,
                                             Common.Formatter.FormatInteger(ErrorCount, CultureInfo.InvariantCulture, true), ErrorCount > 1 ? "s" : string.Empty,
                                             Common.Formatter.FormatNumber(Rate, CultureInfo.InvariantCulture, 1));
	}

	#region Component Designer generated code
	/// <summary> 
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if (_components != null)
				_components.Dispose();
			if (components != null)
				components.Dispose();
		}
		base.Dispose( disposing );
	}

	/// <summary> 
	/// Required method for Designer support - do not modify 
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this._textLabel = new System.Windows.Forms.Label();
		this._valueLabel = new System.Windows.Forms.Label();
		this._progressBar = new System.Windows.Forms.ProgressBar();
		this._maximumLabel = new System.Windows.Forms.Label();
		this._errorLabel = new System.Windows.Forms.Label();
		this._rateLabel = new System.Windows.Forms.Label();
		this._checkBox = new System.Windows.Forms.CheckBox();
		this._paintTimer = new System.Windows.Forms.Timer(this.components);
		this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
		this.tableLayoutPanel1.SuspendLayout();
		this.SuspendLayout();
		// 
		// _textLabel
		// 
		this._textLabel.Dock = System.Windows.Forms.DockStyle.Fill;
		this._textLabel.Location = new System.Drawing.Point(24, 0);
		this._textLabel.Margin = new System.Windows.Forms.Padding(0);
		this._textLabel.Name = "_textLabel";
		this._textLabel.Size = new System.Drawing.Size(184, 18);
		this._textLabel.TabIndex = 0;
		// 
		// _valueLabel
		// 
		this._valueLabel.Dock = System.Windows.Forms.DockStyle.Fill;
		this._valueLabel.Location = new System.Drawing.Point(260, 0);
		this._valueLabel.Margin = new System.Windows.Forms.Padding(0);
		this._valueLabel.Name = "_valueLabel";
		this._valueLabel.Size = new System.Drawing.Size(51, 18);
		this._valueLabel.TabIndex = 1;
		this._valueLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
		// 
		// _progressBar
		// 
		this._progressBar.Dock = System.Windows.Forms.DockStyle.Fill;
		this._progressBar.Location = new System.Drawing.Point(413, 0);
		this._progressBar.Margin = new System.Windows.Forms.Padding(0);
		this._progressBar.Maximum = 0;
		this._progressBar.Name = "_progressBar";
		this._progressBar.Size = new System.Drawing.Size(123, 18);
		this._progressBar.TabIndex = 2;
		// 
		// _maximumLabel
		// 
		this._maximumLabel.Dock = System.Windows.Forms.DockStyle.Fill;
		this._maximumLabel.Location = new System.Drawing.Point(208, 0);
		this._maximumLabel.Margin = new System.Windows.Forms.Padding(0);
		this._maximumLabel.Name = "_maximumLabel";
		this._maximumLabel.Size = new System.Drawing.Size(52, 18);
		this._maximumLabel.TabIndex = 3;
		this._maximumLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
		// 
		// _errorLabel
		// 
		this._errorLabel.Dock = System.Windows.Forms.DockStyle.Fill;
		this._errorLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
		this._errorLabel.Location = new System.Drawing.Point(311, 0);
		this._errorLabel.Margin = new System.Windows.Forms.Padding(0);
		this._errorLabel.Name = "_errorLabel";
		this._errorLabel.Size = new System.Drawing.Size(51, 18);
		this._errorLabel.TabIndex = 4;
		this._errorLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
		// 
		// _rateLabel
		// 
		this._rateLabel.Dock = System.Windows.Forms.DockStyle.Fill;
		this._rateLabel.Location = new System.Drawing.Point(362, 0);
		this._rateLabel.Margin = new System.Windows.Forms.Padding(0);
		this._rateLabel.Name = "_rateLabel";
		this._rateLabel.Size = new System.Drawing.Size(51, 18);
		this._rateLabel.TabIndex = 5;
		this._rateLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
		// 
		// _checkBox
		// 
		this._checkBox.Checked = true;
		this._checkBox.CheckState = System.Windows.Forms.CheckState.Checked;
		this._checkBox.Dock = System.Windows.Forms.DockStyle.Fill;
		this._checkBox.Location = new System.Drawing.Point(0, 0);
		this._checkBox.Margin = new System.Windows.Forms.Padding(0);
		this._checkBox.Name = "_checkBox";
		this._checkBox.Size = new System.Drawing.Size(24, 18);
		this._checkBox.TabIndex = 6;
		this._checkBox.Visible = false;
		// 
		// _paintTimer
		// 
		this._paintTimer.Enabled = true;
		this._paintTimer.Interval = 1000;
		this._paintTimer.Tick += new System.EventHandler(this._paintTimer_Tick);
		// 
		// tableLayoutPanel1
		// 
		this.tableLayoutPanel1.ColumnCount = 7;
		this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
		this.tableLayoutPanel1.Controls.Add(this._checkBox, 0, 0);
		this.tableLayoutPanel1.Controls.Add(this._progressBar, 6, 0);
		this.tableLayoutPanel1.Controls.Add(this._textLabel, 1, 0);
		this.tableLayoutPanel1.Controls.Add(this._rateLabel, 5, 0);
		this.tableLayoutPanel1.Controls.Add(this._maximumLabel, 2, 0);
		this.tableLayoutPanel1.Controls.Add(this._errorLabel, 4, 0);
		this.tableLayoutPanel1.Controls.Add(this._valueLabel, 3, 0);
		this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
		this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
		this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
		this.tableLayoutPanel1.Name = "tableLayoutPanel1";
		this.tableLayoutPanel1.RowCount = 1;
		this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
		this.tableLayoutPanel1.Size = new System.Drawing.Size(536, 18);
		this.tableLayoutPanel1.TabIndex = 7;
		// 
		// ImportStatus
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.Controls.Add(this.tableLayoutPanel1);
		this.Name = "ImportStatus";
		this.Size = new System.Drawing.Size(536, 18);
		this.tableLayoutPanel1.ResumeLayout(false);
		this.ResumeLayout(false);
	}
	#endregion
	// ========================== Properties & Indexers ======================
	[Browsable(true), DefaultValue("")]
	public string Caption
	{
		get { return base.Text; }
		set
		{
			base.Text = value;
			_textLabel.Text = value;
		}
	}

	[DefaultValue(0)]
	public int Maximum
	{
		get { return _progressBar.Maximum; }
		set
		{
			_progressBar.Maximum = value;
			// A maximum of zero or less hides the bar.
			_progressBar.Visible = value > 0;
			_maximumLabel.Text = Common.Formatter.FormatInteger(value, Common.Formatter.CurrentCulture, true);
		}
	}

	[Browsable(false)]
	public decimal Rate
	{
		get
		{
			if (Value <= 0 || _startTime == DateTime.MinValue)
			{
				return decimal.Zero;
			}
			// Example: Value 500 with two seconds between the first positive Value and the last
			// change gives 250 records per second. The span ends at the last change, not at the
			// current time, so the rate does not fall while the import stalls.
			var d = _lastChange - _startTime;
			// StartTimer runs right after _lastChange is set, so on the first change the span can
			// be zero. This check avoids dividing by it.
			if (d.TotalSeconds != 0.0)
			{
				return Value / (decimal)d.TotalSeconds;
			}
			else
			{
				return decimal.Zero;
			}
		}
	}

	private void StartTimer()
	{
		_startTime = DateTime.Now;
	}

	private void _paintTimer_Tick(object sender, System.EventArgs e)
	{
		// Stopping here gives one paint per Start, so several ErrorCount changes before a tick
		// lead to a single repaint.
		_paintTimer.Stop();
		DoPaint();
	}

	private void DoPaint()
	{
		if (Value > 0)
		{
			_valueLabel.Text = Common.Formatter.FormatInteger(Value, Common.Formatter.CurrentCulture, true);
            _rateLabel.Text = Common.StringFormatter.Format(MainStrings.ImportStatus_ImportRate, Common.Formatter.FormatNumber(Rate, Common.Formatter.CurrentCulture, 1));
		}
		else
		{
			_valueLabel.Text = string.Empty;
		}
		// The bar position counts imported and failed records together. checked makes an int
		// overflow throw OverflowException instead of wrapping.
		var progressMax = checked(Value + ErrorCount);
		// ProgressBar rejects a Value above its Maximum, so the bar's own maximum is raised first.
		// This writes to the bar directly, so _maximumLabel and the bar's visibility stay as they
		// were.
		if (_progressBar.Maximum < progressMax)
		{
			_progressBar.Maximum = progressMax;
		}
		_progressBar.Value = progressMax;
	}

	[DefaultValue(0)]
	public int Value
	{
		get { return _value; }
		set
		{
			if (_value != value)
			{
				// Example: with Maximum 100, setting Value to 120 raises Maximum to 120, which
				// also updates its label.
				if (value > Maximum)
				{
					Maximum = value;
				}
				_value = value;
				_lastChange = DateTime.Now;
				if (value > 0 && _startTime == DateTime.MinValue)
				{
					StartTimer();
				}
				DoPaint();
			}
		}
	}

	[DefaultValue(0)]
	public int ErrorCount
	{
		get { return _errorCount; }
		set
		{
			if (_errorCount != value)
			{
				_errorCount = value;
				// Zero shows as an empty label. The bar is repainted on the next timer tick, not
				// here.
				_errorLabel.Text = value == 0 ? string.Empty : value.ToString(Common.Formatter.CurrentCulture);
				_paintTimer.Start();
			}
		}
	}
	// ===============================  Fields ===============================
	private System.ComponentModel.Container	_components;
	private System.Windows.Forms.Label	_textLabel;
	private System.Windows.Forms.Label	_valueLabel;
	private System.Windows.Forms.ProgressBar	_progressBar;
	private System.Windows.Forms.Label	_maximumLabel;
	private System.Windows.Forms.Label	_errorLabel;
	private System.Windows.Forms.Label	_rateLabel;
	private System.Windows.Forms.CheckBox	_checkBox;
	private System.Windows.Forms.Timer	_paintTimer;
	private System.ComponentModel.IContainer components;
	private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
}
