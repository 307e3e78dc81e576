/*
 * Holds one grid column together with editable copies of its hidden state, its header caption and
 * a numeric dropdown type.
 */
using System;

namespace TelveTro.Common.Controls.SmartControls.Grid {
  public class MySmartColumns {

    private Infragistics.Win.UltraWinGrid.UltraGridColumn gc;
    private bool hideColumn;
    private string caption;
    private int ddType;

    // MySmartColumns constructor
    public MySmartColumns( Infragistics.Win.UltraWinGrid.UltraGridColumn gc, Enum ddType ) {
      // Constructor for MySmartColumns class
      this.gc = gc;
      // Hidden and the caption are copied once here, and the setters below change only these
      // copies, never the grid column.
      hideColumn = gc.Hidden;
      caption = gc.Header.Caption;
      // A null or DBNull argument gives 0; otherwise the enum's underlying value is converted, so
      // a member with value 2 gives 2.
      this.ddType = ddType != null && !ddType.Equals(System.DBNull.Value) ? Convert.ToInt32( ddType, System.Globalization.CultureInfo.InvariantCulture ) : 0;
    }

    public Infragistics.Win.UltraWinGrid.UltraGridColumn GridColumn {
      get {
        return gc;
      }
    }

    public bool HideColumn {
      get {
        return hideColumn;
      }
      set {
        hideColumn = value;
      }
    }

    public string Caption {
      get {
        return caption;
      }
      set {
        caption = value;
      }
    }

    public int DropDownType {
      get {
        return ddType;
      }
      set {
        ddType = value;
      }
    }
  }
}
