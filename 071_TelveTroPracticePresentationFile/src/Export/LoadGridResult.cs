/*
 * Pairs a grid with one new row, passed as progress state so the row gets added there.
 */
namespace TelveTro.Practice.Presentation.File.Export {
 public class LoadGridResult<R> where R : GridRowBase {
  private readonly IGridView<R> _grid;
  private readonly R _newRow;

  public LoadGridResult( IGridView<R> grid, R newRow ) {
   _grid = grid;
   _newRow = newRow;
  }

  public IGridView<R> Grid { get { return _grid; } }

  public R NewRow { get { return _newRow; } }
 }
}
