/*
 * Base row for grid loaders and selection events, carrying an integer key, a selected flag and
 * string ID and Sort values, all freely settable.
 */
namespace TelveTro.Practice.Presentation.File.Export
{
 public class GridRowBase
 {
  public int Key
  {
   get { return _key; }
   set { _key = value; }
  }

  public bool Selected
  {
   get { return _selected; }
   set { _selected = value; }
  }

  public string ID
  {
   get { return _id; }
   set { _id = value; }
  }

  public string Sort
  {
   get { return _sort; }
   set { _sort = value; }
  }

  #region FIELDS

  private bool _selected;
  private int _key;
  private string _id;
  private string _sort;

  #endregion
 }
}
