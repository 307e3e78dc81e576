using System;
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;

namespace TelveTro.Practice.Presentation.Setup
{
	/// <summary>
	/// Picks one saved filter of the filter type FilterTypeKey (e.g. the staff filter that staff must
	/// match). Value is the key of the chosen filter; the list comes from the filter control
	/// factory's sub-filter control.
	/// </summary>
	public class SubFilterControl : UserControl
	{
		private int _filterTypeKey;
		private IValueControl _valueControl;
		private bool _readOnly;

		public SubFilterControl()
		{
			Name = "SubFilterControl";
		}

		/// <summary>Occurs when the chosen filter changes.</summary>
		public event EventHandler ValueChanged;

		/// <summary>The filter type whose filters are offered; setting it rebuilds the list.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int FilterTypeKey
		{
			get { return _filterTypeKey; }
			set
			{
				if (_filterTypeKey == value && _valueControl != null)
					return;
				object oldValue = Value;
				_filterTypeKey = value;
				CreateValueControl();
				Value = oldValue;
			}
		}

		/// <summary>The key of the chosen filter, or null.</summary>
		[Bindable(true)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object Value
		{
			get
			{
				object value = _valueControl == null ? null : _valueControl.Value;
				return value == DBNull.Value ? null : value;
			}
			set
			{
				if (_valueControl != null)
					_valueControl.Value = value;
			}
		}

		/// <summary>The description of the chosen filter.</summary>
		[Browsable(false)]
		public string Description
		{
			get { return _valueControl == null || Value == null ? string.Empty : _valueControl.Text; }
		}

		[DefaultValue(false)]
		public bool ReadOnly
		{
			get { return _readOnly; }
			set
			{
				_readOnly = value;
				ApplyReadOnly();
			}
		}

		private void CreateValueControl()
		{
			if (_valueControl != null)
			{
				_valueControl.ValueChanged -= ValueControl_ValueChanged;
				Control oldControl = (Control)_valueControl;
				Controls.Remove(oldControl);
				oldControl.Dispose();
				_valueControl = null;
			}

			if (CommonServiceManager.FilterControlFactory == null)
				return;

			// No filter is being edited here, so none is left out of the list.
			_valueControl = CommonServiceManager.FilterControlFactory.GetSubfilterControl(_filterTypeKey, 0);
			Control control = _valueControl as Control;
			if (control == null)
			{
				_valueControl = null;
				return;
			}
			control.Dock = DockStyle.Fill;
			control.TabIndex = 0;
			_valueControl.ValueChanged += ValueControl_ValueChanged;
			Controls.Add(control);
			ApplyReadOnly();
		}

		private void ApplyReadOnly()
		{
			CommonDropDownList dropDownList = _valueControl as CommonDropDownList;
			if (dropDownList != null)
				dropDownList.ReadOnly = _readOnly;
			else if (_valueControl is Control)
				((Control)_valueControl).Enabled = !_readOnly;
		}

		private void ValueControl_ValueChanged(object sender, EventArgs e)
		{
			if (ValueChanged != null)
				ValueChanged(this, EventArgs.Empty);
		}
	}
}
