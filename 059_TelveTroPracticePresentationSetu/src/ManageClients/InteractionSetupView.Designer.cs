using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinSchedule;

namespace TelveTro.Practice.Presentation.Setup.ManageClients
{
	partial class InteractionSetupView
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
				if (this.InteractionSetupPresenter != null)
				{
					this.InteractionSetupPresenter.Dispose();
					this.InteractionSetupPresenter = null;
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InteractionSetupView));
			this._errorProvider = new TelveTro.Practice.Controls.PracticeErrorProvider();
			this._tabControl = new System.Windows.Forms.TabControl();
			this._mainTabPage = new System.Windows.Forms.TabPage();
			this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._dateTimeDropDownCalendar = new TelveTro.Common.Controls.DropDownCalendar();
			this.interactionModelBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this._subjectLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._dateTimeLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._actionLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._priorityLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._ofLable = new TelveTro.Common.Controls.CaptionLabel();
			this._toLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._fromLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._takenByLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._messageLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._subjectUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this._sourceLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._actionDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
			this._priorityDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
			this._ofSearchTextBox = new TelveTro.Practice.Controls.Grid.AssociationSearchTextBox();
			this._toSearchTextBox = new TelveTro.Practice.Controls.Grid.StaffContactSearchTextBox();
			this._takenBySearchTextBox = new TelveTro.Practice.Controls.Grid.StaffContactSearchTextBox();
			this._fromSearchTextBox = new TelveTro.Practice.Controls.Grid.ContactSearchTextBox();
			this._messageUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this._integrationApplicationLabel = new System.Windows.Forms.Label();
			this._rightContactPhonePanel = new System.Windows.Forms.Panel();
			this._phoneNumberUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this._phoneNumberSpacerPanel = new System.Windows.Forms.Panel();
			this._extensionUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this._phoneTypeContextMenuButton = new TelveTro.Practice.Controls.EnumContextTypeButton();
			this._callButtonFlowPanel = new System.Windows.Forms.FlowLayoutPanel();
			this._returnCallButton = new System.Windows.Forms.Button();
			this._scheduleCallButton = new System.Windows.Forms.Button();
			this._linksTabPage = new System.Windows.Forms.TabPage();
			this._linksControl = new LinksControl();
			this._customValueTabPage = new System.Windows.Forms.TabPage();
			this._customValueGrid = new CustomValueGrid();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this._tabControl.SuspendLayout();
			this._mainTabPage.SuspendLayout();
			this._tableLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._dateTimeDropDownCalendar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.interactionModelBindingSource)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._subjectUltraTextEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._actionDropDownList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._priorityDropDownList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._ofSearchTextBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._toSearchTextBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._takenBySearchTextBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._fromSearchTextBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._messageUltraTextEditor)).BeginInit();
			this._rightContactPhonePanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._phoneNumberUltraTextEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._extensionUltraTextEditor)).BeginInit();
			this._callButtonFlowPanel.SuspendLayout();
			this._linksTabPage.SuspendLayout();
			this._customValueTabPage.SuspendLayout();
			this.SuspendLayout();
			// 
			// _errorProvider
			// 
			this._errorProvider.ContainerControl = this;
			// 
			// _tabControl
			// 
			this._tabControl.Controls.Add(this._mainTabPage);
			this._tabControl.Controls.Add(this._linksTabPage);
			this._tabControl.Controls.Add(this._customValueTabPage);
			this._tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._tabControl.Location = new System.Drawing.Point(3, 3);
			this._tabControl.Name = "_tabControl";
			this._tabControl.SelectedIndex = 0;
			this._tabControl.Size = new System.Drawing.Size(476, 495);
			this._tabControl.TabIndex = 0;
			// 
			// _mainTabPage
			// 
			this._mainTabPage.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this._mainTabPage.Controls.Add(this._tableLayoutPanel);
			this._mainTabPage.Controls.Add(this._callButtonFlowPanel);
			this._mainTabPage.Location = new System.Drawing.Point(4, 22);
			this._mainTabPage.Margin = new System.Windows.Forms.Padding(0);
			this._mainTabPage.Name = "_mainTabPage";
			this._mainTabPage.Size = new System.Drawing.Size(468, 469);
			this._mainTabPage.TabIndex = 0;
			this._mainTabPage.UseVisualStyleBackColor = true;
			// 
			// _tableLayoutPanel
			// 
			this._tableLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._tableLayoutPanel.AutoSize = true;
			this._tableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._tableLayoutPanel.ColumnCount = 7;
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 16F));
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 13F));
			this._tableLayoutPanel.Controls.Add(this._dateTimeDropDownCalendar, 5, 2);
			this._tableLayoutPanel.Controls.Add(this._subjectLabel, 1, 10);
			this._tableLayoutPanel.Controls.Add(this._dateTimeLabel, 4, 2);
			this._tableLayoutPanel.Controls.Add(this._actionLabel, 1, 8);
			this._tableLayoutPanel.Controls.Add(this._priorityLabel, 1, 7);
			this._tableLayoutPanel.Controls.Add(this._ofLable, 1, 5);
			this._tableLayoutPanel.Controls.Add(this._toLabel, 1, 2);
			this._tableLayoutPanel.Controls.Add(this._fromLabel, 1, 4);
			this._tableLayoutPanel.Controls.Add(this._takenByLabel, 1, 1);
			this._tableLayoutPanel.Controls.Add(this._messageLabel, 1, 11);
			this._tableLayoutPanel.Controls.Add(this._subjectUltraTextEditor, 2, 10);
			this._tableLayoutPanel.Controls.Add(this._sourceLabel, 1, 13);
			this._tableLayoutPanel.Controls.Add(this._actionDropDownList, 2, 8);
			this._tableLayoutPanel.Controls.Add(this._priorityDropDownList, 2, 7);
			this._tableLayoutPanel.Controls.Add(this._ofSearchTextBox, 2, 5);
			this._tableLayoutPanel.Controls.Add(this._toSearchTextBox, 2, 2);
			this._tableLayoutPanel.Controls.Add(this._takenBySearchTextBox, 2, 1);
			this._tableLayoutPanel.Controls.Add(this._fromSearchTextBox, 2, 4);
			this._tableLayoutPanel.Controls.Add(this._messageUltraTextEditor, 1, 12);
			this._tableLayoutPanel.Controls.Add(this._integrationApplicationLabel, 2, 13);
			this._tableLayoutPanel.Controls.Add(this._rightContactPhonePanel, 5, 3);
			this._tableLayoutPanel.Controls.Add(this._phoneTypeContextMenuButton, 4, 3);
			this._tableLayoutPanel.Location = new System.Drawing.Point(3, 3);
			this._tableLayoutPanel.Name = "_tableLayoutPanel";
			this._tableLayoutPanel.RowCount = 16;
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this._tableLayoutPanel.Size = new System.Drawing.Size(462, 431);
			this._tableLayoutPanel.TabIndex = 0;
			// 
			// _dateTimeDropDownCalendar
			// 
			this._dateTimeDropDownCalendar.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._dateTimeDropDownCalendar.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.interactionModelBindingSource, "EntryDate", true));
			this._dateTimeDropDownCalendar.Format = "";
			this._dateTimeDropDownCalendar.Location = new System.Drawing.Point(326, 38);
			this._dateTimeDropDownCalendar.MinimumSize = new System.Drawing.Size(120, 0);
			this._dateTimeDropDownCalendar.Name = "_dateTimeDropDownCalendar";
			this._dateTimeDropDownCalendar.NonAutoSizeHeight = 21;
			this._dateTimeDropDownCalendar.Size = new System.Drawing.Size(120, 21);
			this._dateTimeDropDownCalendar.TabIndex = 8;
			this._dateTimeDropDownCalendar.Value = new System.DateTime(2006, 12, 18, 0, 0, 0, 0);
			this._dateTimeDropDownCalendar.BeforeSpin += new Infragistics.Win.UltraWinSchedule.BeforeSpinEventHandler(this._dateTimeDropDownCalendar_BeforeSpin);
			this._dateTimeDropDownCalendar.AfterSpin += new Infragistics.Win.UltraWinSchedule.AfterSpinEventHandler(this._dateTimeDropDownCalendar_AfterSpin);
			this._dateTimeDropDownCalendar.ValueChanged += new System.EventHandler(this._dateTimeDropDownCalendar_ValueChanged);
			// 
			// interactionModelBindingSource
			// 
			this.interactionModelBindingSource.DataSource = typeof(InteractionModel);
			// 
			// _subjectLabel
			// 
			this._subjectLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._subjectLabel.AutoSize = true;
			this._subjectLabel.Location = new System.Drawing.Point(11, 256);
			this._subjectLabel.MinimumSize = new System.Drawing.Size(0, 22);
			this._subjectLabel.Name = "_subjectLabel";
			this._subjectLabel.Size = new System.Drawing.Size(78, 27);
			this._subjectLabel.TabIndex = 0;
			// 
			// _dateTimeLabel
			// 
			this._dateTimeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._dateTimeLabel.AutoSize = true;
			this._dateTimeLabel.Location = new System.Drawing.Point(237, 35);
			this._dateTimeLabel.MinimumSize = new System.Drawing.Size(0, 22);
			this._dateTimeLabel.Name = "_dateTimeLabel";
			this._dateTimeLabel.Size = new System.Drawing.Size(83, 27);
			this._dateTimeLabel.TabIndex = 0;
			// 
			// _actionLabel
			// 
			this._actionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._actionLabel.AutoSize = true;
			this._actionLabel.Location = new System.Drawing.Point(11, 200);
			this._actionLabel.MinimumSize = new System.Drawing.Size(0, 22);
			this._actionLabel.Name = "_actionLabel";
			this._actionLabel.Size = new System.Drawing.Size(78, 28);
			this._actionLabel.TabIndex = 0;
			// 
			// _priorityLabel
			// 
			this._priorityLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._priorityLabel.AutoSize = true;
			this._priorityLabel.Location = new System.Drawing.Point(11, 172);
			this._priorityLabel.MinimumSize = new System.Drawing.Size(0, 22);
			this._priorityLabel.Name = "_priorityLabel";
			this._priorityLabel.Size = new System.Drawing.Size(78, 28);
			this._priorityLabel.TabIndex = 0;
			// 
			// _ofLable
			// 
			this._ofLable.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._ofLable.AutoSize = true;
			this._ofLable.Location = new System.Drawing.Point(11, 117);
			this._ofLable.MinimumSize = new System.Drawing.Size(0, 22);
			this._ofLable.Name = "_ofLable";
			this._ofLable.Size = new System.Drawing.Size(78, 27);
			this._ofLable.TabIndex = 2;
			// 
			// _toLabel
			// 
			this._toLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._toLabel.AutoSize = true;
			this._toLabel.Location = new System.Drawing.Point(11, 35);
			this._toLabel.MinimumSize = new System.Drawing.Size(0, 22);
			this._toLabel.Name = "_toLabel";
			this._toLabel.Size = new System.Drawing.Size(78, 27);
			this._toLabel.TabIndex = 0;
			// 
			// _fromLabel
			// 
			this._fromLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._fromLabel.AutoSize = true;
			this._fromLabel.Location = new System.Drawing.Point(11, 90);
			this._fromLabel.MinimumSize = new System.Drawing.Size(0, 22);
			this._fromLabel.Name = "_fromLabel";
			this._fromLabel.Size = new System.Drawing.Size(78, 27);
			this._fromLabel.TabIndex = 0;
			// 
			// _takenByLabel
			// 
			this._takenByLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._takenByLabel.AutoSize = true;
			this._takenByLabel.Location = new System.Drawing.Point(11, 8);
			this._takenByLabel.MinimumSize = new System.Drawing.Size(0, 22);
			this._takenByLabel.Name = "_takenByLabel";
			this._takenByLabel.Size = new System.Drawing.Size(78, 27);
			this._takenByLabel.TabIndex = 0;
			// 
			// _messageLabel
			// 
			this._messageLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._messageLabel.AutoSize = true;
			this._tableLayoutPanel.SetColumnSpan(this._messageLabel, 5);
			this._messageLabel.Location = new System.Drawing.Point(11, 283);
			this._messageLabel.MinimumSize = new System.Drawing.Size(0, 22);
			this._messageLabel.Name = "_messageLabel";
			this._messageLabel.Size = new System.Drawing.Size(435, 28);
			this._messageLabel.TabIndex = 2;
			// 
			// _subjectUltraTextEditor
			// 
			this._subjectUltraTextEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._tableLayoutPanel.SetColumnSpan(this._subjectUltraTextEditor, 4);
			this._subjectUltraTextEditor.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.interactionModelBindingSource, "Subject", true));
			this._subjectUltraTextEditor.Location = new System.Drawing.Point(95, 259);
			this._subjectUltraTextEditor.Name = "_subjectUltraTextEditor";
			this._subjectUltraTextEditor.Nullable = false;
			this._subjectUltraTextEditor.Size = new System.Drawing.Size(351, 21);
			this._subjectUltraTextEditor.TabIndex = 6;
			// 
			// _sourceLabel
			// 
			this._sourceLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._sourceLabel.AutoSize = true;
			this._sourceLabel.Location = new System.Drawing.Point(11, 395);
			this._sourceLabel.MinimumSize = new System.Drawing.Size(0, 28);
			this._sourceLabel.Name = "_sourceLabel";
			this._sourceLabel.Size = new System.Drawing.Size(78, 28);
			this._sourceLabel.TabIndex = 0;
			// 
			// _actionDropDownList
			// 
			this._actionDropDownList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._actionDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
			this._actionDropDownList.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.interactionModelBindingSource, "InteractionSubtypeKEY", true));
			this._actionDropDownList.DropDownStyle = Infragistics.Win.UltraWinGrid.UltraComboStyle.DropDownList;
			this._actionDropDownList.Location = new System.Drawing.Point(95, 203);
			this._actionDropDownList.Name = "_actionDropDownList";
			this._actionDropDownList.Size = new System.Drawing.Size(120, 22);
			this._actionDropDownList.TabIndex = 5;
			// 
			// _priorityDropDownList
			// 
			this._priorityDropDownList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._priorityDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
			this._priorityDropDownList.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.interactionModelBindingSource, "PriorityKEY", true));
			this._priorityDropDownList.DropDownStyle = Infragistics.Win.UltraWinGrid.UltraComboStyle.DropDownList;
			this._priorityDropDownList.Location = new System.Drawing.Point(95, 175);
			this._priorityDropDownList.Name = "_priorityDropDownList";
			this._priorityDropDownList.Size = new System.Drawing.Size(120, 22);
			this._priorityDropDownList.TabIndex = 4;
			// 
			// _ofSearchTextBox
			// 
			this._ofSearchTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._ofSearchTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Key", this.interactionModelBindingSource, "OfContactKEY", true));
			this._ofSearchTextBox.Location = new System.Drawing.Point(95, 120);
			this._ofSearchTextBox.Name = "_ofSearchTextBox";
			this._ofSearchTextBox.Size = new System.Drawing.Size(120, 21);
			this._ofSearchTextBox.TabIndex = 3;
			// 
			// _toSearchTextBox
			// 
			this._toSearchTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._toSearchTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Key", this.interactionModelBindingSource, "StaffContactKEY", true));
			this._toSearchTextBox.FilterActiveOnly = false;
			this._toSearchTextBox.Location = new System.Drawing.Point(95, 38);
			this._toSearchTextBox.MinimumSize = new System.Drawing.Size(120, 0);
			this._toSearchTextBox.Name = "_toSearchTextBox";
			this._toSearchTextBox.Size = new System.Drawing.Size(120, 21);
			this._toSearchTextBox.TabIndex = 1;
			// 
			// _takenBySearchTextBox
			// 
			this._takenBySearchTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._takenBySearchTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Key", this.interactionModelBindingSource, "OriginatorContactKEY", true));
			this._takenBySearchTextBox.FilterActiveOnly = false;
			this._takenBySearchTextBox.Location = new System.Drawing.Point(95, 11);
			this._takenBySearchTextBox.MinimumSize = new System.Drawing.Size(120, 0);
			this._takenBySearchTextBox.Name = "_takenBySearchTextBox";
			this._takenBySearchTextBox.Size = new System.Drawing.Size(120, 21);
			this._takenBySearchTextBox.TabIndex = 0;
			// 
			// _fromSearchTextBox
			// 
			this._fromSearchTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._fromSearchTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Key", this.interactionModelBindingSource, "ContactContactKEY", true));
			this._fromSearchTextBox.Location = new System.Drawing.Point(95, 93);
			this._fromSearchTextBox.Name = "_fromSearchTextBox";
			this._fromSearchTextBox.Size = new System.Drawing.Size(120, 21);
			this._fromSearchTextBox.TabIndex = 2;
			// 
			// _messageUltraTextEditor
			// 
			this._messageUltraTextEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._tableLayoutPanel.SetColumnSpan(this._messageUltraTextEditor, 5);
			this._messageUltraTextEditor.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.interactionModelBindingSource, "Body", true));
			this._messageUltraTextEditor.Location = new System.Drawing.Point(11, 314);
			this._messageUltraTextEditor.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
			this._messageUltraTextEditor.Multiline = true;
			this._messageUltraTextEditor.Name = "_messageUltraTextEditor";
			this._messageUltraTextEditor.Nullable = false;
			this._messageUltraTextEditor.Scrollbars = System.Windows.Forms.ScrollBars.Vertical;
			this._messageUltraTextEditor.Size = new System.Drawing.Size(435, 81);
			this._messageUltraTextEditor.TabIndex = 7;
			// 
			// _integrationApplicationLabel
			// 
			this._integrationApplicationLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._integrationApplicationLabel.AutoSize = true;
			this._tableLayoutPanel.SetColumnSpan(this._integrationApplicationLabel, 4);
			this._integrationApplicationLabel.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.interactionModelBindingSource, "IntegrationApplicationDescription", true));
			this._integrationApplicationLabel.Location = new System.Drawing.Point(95, 395);
			this._integrationApplicationLabel.MinimumSize = new System.Drawing.Size(0, 22);
			this._integrationApplicationLabel.Name = "_integrationApplicationLabel";
			this._integrationApplicationLabel.Size = new System.Drawing.Size(351, 28);
			this._integrationApplicationLabel.TabIndex = 1;
			this._integrationApplicationLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// _rightContactPhonePanel
			// 
			this._rightContactPhonePanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._rightContactPhonePanel.Controls.Add(this._phoneNumberUltraTextEditor);
			this._rightContactPhonePanel.Controls.Add(this._phoneNumberSpacerPanel);
			this._rightContactPhonePanel.Controls.Add(this._extensionUltraTextEditor);
			this._rightContactPhonePanel.Location = new System.Drawing.Point(326, 65);
			this._rightContactPhonePanel.Name = "_rightContactPhonePanel";
			this._rightContactPhonePanel.Size = new System.Drawing.Size(120, 22);
			this._rightContactPhonePanel.TabIndex = 10;
			// 
			// _phoneNumberUltraTextEditor
			// 
			this._phoneNumberUltraTextEditor.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.interactionModelBindingSource, "PhoneNumber", true));
			this._phoneNumberUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._phoneNumberUltraTextEditor.Location = new System.Drawing.Point(0, 0);
			this._phoneNumberUltraTextEditor.Name = "_phoneNumberUltraTextEditor";
			this._phoneNumberUltraTextEditor.Nullable = false;
			this._phoneNumberUltraTextEditor.Size = new System.Drawing.Size(62, 21);
			this._phoneNumberUltraTextEditor.TabIndex = 0;
			this._phoneNumberUltraTextEditor.Leave += new System.EventHandler(this._phoneNumberUltraTextEditor_Leave);
			// 
			// _phoneNumberSpacerPanel
			// 
			this._phoneNumberSpacerPanel.Dock = System.Windows.Forms.DockStyle.Right;
			this._phoneNumberSpacerPanel.Location = new System.Drawing.Point(62, 0);
			this._phoneNumberSpacerPanel.Name = "_phoneNumberSpacerPanel";
			this._phoneNumberSpacerPanel.Size = new System.Drawing.Size(8, 22);
			this._phoneNumberSpacerPanel.TabIndex = 2;
			// 
			// _extensionUltraTextEditor
			// 
			this._extensionUltraTextEditor.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.interactionModelBindingSource, "Extension", true));
			this._extensionUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Right;
			this._extensionUltraTextEditor.Location = new System.Drawing.Point(70, 0);
			this._extensionUltraTextEditor.Name = "_extensionUltraTextEditor";
			this._extensionUltraTextEditor.Nullable = false;
			this._extensionUltraTextEditor.Size = new System.Drawing.Size(50, 21);
			this._extensionUltraTextEditor.TabIndex = 1;
			// 
			// _phoneTypeContextMenuButton
			// 
			this._phoneTypeContextMenuButton.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._phoneTypeContextMenuButton.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.interactionModelBindingSource, "ContactPhoneTypeKEY", true));
			this._phoneTypeContextMenuButton.EnumItems = ((System.Collections.Generic.IEnumerable<System.Enum>)(resources.GetObject("_phoneTypeContextMenuButton.EnumItems")));
			this._phoneTypeContextMenuButton.Items = new string[0];
			this._phoneTypeContextMenuButton.Location = new System.Drawing.Point(237, 65);
			this._phoneTypeContextMenuButton.MinimumSize = new System.Drawing.Size(0, 22);
			this._phoneTypeContextMenuButton.Name = "_phoneTypeContextMenuButton";
			this._phoneTypeContextMenuButton.Size = new System.Drawing.Size(83, 22);
			this._phoneTypeContextMenuButton.Style = TelveTro.Common.Controls.ContextMenuButtonStyle.Link;
			this._phoneTypeContextMenuButton.TabIndex = 9;
			this._phoneTypeContextMenuButton.TextLabelPadding = new System.Windows.Forms.Padding(0);
			this._phoneTypeContextMenuButton.InitializeContextMenu += new TelveTro.Common.Controls.InitializeContextMenuEventHandler(this._phoneTypeContextMenuButton_InitializeContextMenu);
			this._phoneTypeContextMenuButton.TextChanged += new System.EventHandler(this._phoneTypeContextMenuButton_TextChanged);
			// 
			// _callButtonFlowPanel
			// 
			this._callButtonFlowPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this._callButtonFlowPanel.AutoSize = true;
			this._callButtonFlowPanel.Controls.Add(this._returnCallButton);
			this._callButtonFlowPanel.Controls.Add(this._scheduleCallButton);
			this._callButtonFlowPanel.Location = new System.Drawing.Point(3, 438);
			this._callButtonFlowPanel.Margin = new System.Windows.Forms.Padding(0, 4, 3, 1);
			this._callButtonFlowPanel.MinimumSize = new System.Drawing.Size(0, 30);
			this._callButtonFlowPanel.Name = "_callButtonFlowPanel";
			this._callButtonFlowPanel.Padding = new System.Windows.Forms.Padding(8, 0, 0, 0);
			this._callButtonFlowPanel.Size = new System.Drawing.Size(179, 30);
			this._callButtonFlowPanel.TabIndex = 11;
			// 
			// _returnCallButton
			// 
			this._returnCallButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this._returnCallButton.AutoSize = true;
			this._returnCallButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._returnCallButton.Location = new System.Drawing.Point(10, 3);
			this._returnCallButton.Margin = new System.Windows.Forms.Padding(2, 3, 3, 3);
			this._returnCallButton.MinimumSize = new System.Drawing.Size(75, 23);
			this._returnCallButton.Name = "_returnCallButton";
			this._returnCallButton.Size = new System.Drawing.Size(75, 23);
			this._returnCallButton.TabIndex = 0;
			this._returnCallButton.Click += new System.EventHandler(this._returnCallButton_Click);
			// 
			// _scheduleCallButton
			// 
			this._scheduleCallButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this._scheduleCallButton.AutoSize = true;
			this._scheduleCallButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._scheduleCallButton.Location = new System.Drawing.Point(90, 3);
			this._scheduleCallButton.Margin = new System.Windows.Forms.Padding(2, 3, 3, 3);
			this._scheduleCallButton.MinimumSize = new System.Drawing.Size(75, 22);
			this._scheduleCallButton.Name = "_scheduleCallButton";
			this._scheduleCallButton.Size = new System.Drawing.Size(86, 23);
			this._scheduleCallButton.TabIndex = 1;
			this._scheduleCallButton.Click += new System.EventHandler(this._scheduleCallButton_Click);
			// 
			// _linksTabPage
			// 
			this._linksTabPage.Controls.Add(this._linksControl);
			this._linksTabPage.Location = new System.Drawing.Point(4, 22);
			this._linksTabPage.Margin = new System.Windows.Forms.Padding(4);
			this._linksTabPage.Name = "_linksTabPage";
			this._linksTabPage.Padding = new System.Windows.Forms.Padding(5, 4, 4, 32);
			this._linksTabPage.Size = new System.Drawing.Size(526, 469);
			this._linksTabPage.TabIndex = 1;
			this._linksTabPage.UseVisualStyleBackColor = true;
			// 
			// _linksControl
			// 
			this._linksControl.AutoScroll = true;
			this._linksControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._linksControl.Location = new System.Drawing.Point(5, 4);
			this._linksControl.Margin = new System.Windows.Forms.Padding(5);
			this._linksControl.Name = "_linksControl";
			this._linksControl.Padding = new System.Windows.Forms.Padding(0, 0, 0, 2);
			this._linksControl.Size = new System.Drawing.Size(517, 433);
			this._linksControl.TabIndex = 0;
			// 
			// _customValueTabPage
			// 
			this._customValueTabPage.Controls.Add(this._customValueGrid);
			this._customValueTabPage.Location = new System.Drawing.Point(4, 22);
			this._customValueTabPage.Margin = new System.Windows.Forms.Padding(4);
			this._customValueTabPage.Name = "_customValueTabPage";
			this._customValueTabPage.Padding = new System.Windows.Forms.Padding(4, 4, 4, 32);
			this._customValueTabPage.Size = new System.Drawing.Size(526, 469);
			this._customValueTabPage.TabIndex = 2;
			this._customValueTabPage.UseVisualStyleBackColor = true;
			// 
			// _customValueGrid
			// 
			this._customValueGrid.AutoScroll = true;
			this._customValueGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this._customValueGrid.Location = new System.Drawing.Point(4, 4);
			this._customValueGrid.Margin = new System.Windows.Forms.Padding(4);
			this._customValueGrid.Name = "_customValueGrid";
			this._customValueGrid.Padding = new System.Windows.Forms.Padding(0, 0, 0, 3);
			this._customValueGrid.Size = new System.Drawing.Size(518, 433);
			this._customValueGrid.TabIndex = 13;
			// 
			// InteractionSetupView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.Controls.Add(this._tabControl);
			this.MinimumSize = new System.Drawing.Size(0, 500);
			this.Name = "InteractionSetupView";
			this.Padding = new System.Windows.Forms.Padding(3, 3, 1, 2);
			this.Size = new System.Drawing.Size(480, 500);
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this._tabControl.ResumeLayout(false);
			this._mainTabPage.ResumeLayout(false);
			this._mainTabPage.PerformLayout();
			this._tableLayoutPanel.ResumeLayout(false);
			this._tableLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._dateTimeDropDownCalendar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.interactionModelBindingSource)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._subjectUltraTextEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._actionDropDownList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._priorityDropDownList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._ofSearchTextBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._toSearchTextBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._takenBySearchTextBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._fromSearchTextBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._messageUltraTextEditor)).EndInit();
			this._rightContactPhonePanel.ResumeLayout(false);
			this._rightContactPhonePanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._phoneNumberUltraTextEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._extensionUltraTextEditor)).EndInit();
			this._callButtonFlowPanel.ResumeLayout(false);
			this._callButtonFlowPanel.PerformLayout();
			this._linksTabPage.ResumeLayout(false);
			this._customValueTabPage.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.BindingSource interactionModelBindingSource;
		private TelveTro.Practice.Controls.PracticeErrorProvider _errorProvider;
		private System.Windows.Forms.TabControl _tabControl;
		private System.Windows.Forms.TabPage _mainTabPage;
		private System.Windows.Forms.TabPage _customValueTabPage;
		private CustomValueGrid _customValueGrid;
		private System.Windows.Forms.TabPage _linksTabPage;
		private LinksControl _linksControl;
		private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
		private TelveTro.Common.Controls.DropDownCalendar _dateTimeDropDownCalendar;
		private TelveTro.Common.Controls.CaptionLabel _subjectLabel;
		private TelveTro.Common.Controls.CaptionLabel _actionLabel;
		private TelveTro.Common.Controls.CaptionLabel _priorityLabel;
		private TelveTro.Common.Controls.CaptionLabel _ofLable;
		private TelveTro.Common.Controls.CaptionLabel _toLabel;
		private TelveTro.Common.Controls.CaptionLabel _fromLabel;
		private TelveTro.Common.Controls.CaptionLabel _takenByLabel;
		private System.Windows.Forms.Label _integrationApplicationLabel;
		private TelveTro.Common.Controls.CaptionLabel _messageLabel;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor _messageUltraTextEditor;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor _subjectUltraTextEditor;
		private TelveTro.Common.Controls.CaptionLabel _sourceLabel;
		private TelveTro.Common.Controls.Grid.CommonDropDownList _actionDropDownList;
		private TelveTro.Common.Controls.Grid.CommonDropDownList _priorityDropDownList;
		private TelveTro.Practice.Controls.Grid.AssociationSearchTextBox _ofSearchTextBox;
		private TelveTro.Practice.Controls.Grid.StaffContactSearchTextBox _toSearchTextBox;
		private TelveTro.Practice.Controls.Grid.StaffContactSearchTextBox _takenBySearchTextBox;
		private TelveTro.Practice.Controls.Grid.ContactSearchTextBox _fromSearchTextBox;
		private System.Windows.Forms.Button _scheduleCallButton;
		private System.Windows.Forms.Button _returnCallButton;
		private System.Windows.Forms.Panel _rightContactPhonePanel;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor _extensionUltraTextEditor;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor _phoneNumberUltraTextEditor;
		private TelveTro.Practice.Controls.EnumContextTypeButton _phoneTypeContextMenuButton;
		private System.Windows.Forms.FlowLayoutPanel _callButtonFlowPanel;
		private TelveTro.Common.Controls.CaptionLabel _dateTimeLabel;
		private System.Windows.Forms.Panel _phoneNumberSpacerPanel;
	}
}
