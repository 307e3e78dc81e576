/*
 * Holds the controls that make up one event setup row, so callers can reach each control through a
 * property and switch the row's editable controls on or off in one step. Only the leading bang
 * control is required. Every other control may be null, and a null control is skipped when the row
 * is enabled or disabled.
 */
using System.Windows.Forms;

using TelveTro.Common.Controls.Filters;
using TelveTro.Practice.Controls.Grid;

namespace TelveTro.Practice.Presentation.Setup
{
  /// <summary>
  /// Each property returns the control passed to the constructor, which may be null for any control
  /// except the bang control.
  /// </summary>
  internal class EventRowData
  {
    #region Fields

    /// <summary>
    /// Holds the last value assigned through Enabled. It starts false, but the controls keep their
    /// own state until Enabled is first set.
    /// </summary>
    private bool _enabled;
    private readonly Control _bangControl;
    private readonly CheckBox _selectedCheckbox;
    private readonly StaffSearchTextBox _staffSearchTextBox;
    private readonly CheckBox _responsibleCheckbox;
    private readonly CheckBox _assignedCheckbox;
    private readonly CheckBox _emailCheckbox;
    private readonly CheckBox _supervisor;
    private readonly CheckBox _partner;
    private readonly CheckBox _manager;

    #endregion

    #region Constructors

    /// <summary>
    /// Only bangControl is checked for null. The other controls are stored as given, so a row may
    /// omit any of them.
    /// </summary>
    public EventRowData(Control bangControl, CheckBox selected, StaffSearchTextBox staff, CheckBox responsible, CheckBox assigned, CheckBox email, CheckBox supervisor, CheckBox partner, CheckBox manager)
    {
      if (bangControl == null) { throw new System.ArgumentNullException("bangControl"); }

      this._bangControl = bangControl;
      this._selectedCheckbox = selected;
      this._staffSearchTextBox = staff;
      this._responsibleCheckbox = responsible;
      this._assignedCheckbox = assigned;
      this._emailCheckbox = email;
      this._supervisor = supervisor;
      this._partner = partner;
      this._manager = manager;
    }

    #endregion

    #region Properties

    /// <summary>
    /// The getter reports the stored flag, not the controls' current state, so enabling a control
    /// directly elsewhere does not show up here.
    /// </summary>
    public bool Enabled
    {
      get { return _enabled; }
      set
      {
        // The value is copied to each non-null control except the bang control, which is left
        // untouched.
        _enabled = value;
        if (_staffSearchTextBox != null)
          _staffSearchTextBox.Enabled = _enabled;
        if (_responsibleCheckbox != null)
          _responsibleCheckbox.Enabled = _enabled;
        if (_assignedCheckbox != null)
          _assignedCheckbox.Enabled = _enabled;
        if (_selectedCheckbox != null)
          _selectedCheckbox.Enabled = _enabled;
        if (_emailCheckbox != null)
          _emailCheckbox.Enabled = _enabled;
        if (_supervisor != null)
          _supervisor.Enabled = _enabled;
        if (_partner != null)
          _partner.Enabled = _enabled;
        if (_manager != null)
          _manager.Enabled = _enabled;
      }
    }

    /// <summary>
    /// The one control that the constructor guarantees is non-null.
    /// </summary>
    public Control BangControl
    {
      get
      {
        return _bangControl;
      }
    }

    public CheckBox SelectedCheckbox
    {
      get
      {
        return _selectedCheckbox;
      }
    }

    public StaffSearchTextBox StaffSearchTextBox
    {
      get
      {
        return _staffSearchTextBox;
      }
    }

    public CheckBox ResponsibleCheckbox
    {
      get
      {
        return _responsibleCheckbox;
      }
    }

    public CheckBox AssignedCheckbox
    {
      get
      {
        return _assignedCheckbox;
      }
    }

    public CheckBox EmailCheckbox
    {
      get
      {
        return _emailCheckbox;
      }
    }

    public CheckBox SupervisorCheckBox
    {
      get
      {
        return _supervisor;
      }
    }

    public CheckBox PartnerCheckBox
    {
      get
      {
        return _partner;
      }
    }

    public CheckBox Manager
    {
      get
      {
        return _manager;
      }
    }

    #endregion
  }
}
