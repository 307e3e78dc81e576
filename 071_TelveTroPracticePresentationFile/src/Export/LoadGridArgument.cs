/*
 * Carries the target grid into a grid load; the public parameterless constructor leaves Grid null.
 */
namespace TelveTro.Practice.Presentation.File.Export {
 public class LoadGridArgument<R> where R : GridRowBase {
  private readonly IGridView<R> _grid;

  public LoadGridArgument() {
  }

  protected LoadGridArgument(IGridView<R> grid) {
   _grid = grid;
  }

  public IGridView<R> Grid { get { return _grid; } }
 }
}
