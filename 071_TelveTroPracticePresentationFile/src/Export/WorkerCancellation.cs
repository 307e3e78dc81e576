/*
 * Exposes a BackgroundWorker's cancellation request as ICancellation, pending only while the
 * worker is still busy.
 */
using System.ComponentModel;

namespace TelveTro.Practice.Presentation.File.Export {
 public class WorkerCancellation : ICancellation {
  private readonly BackgroundWorker _worker;

  public WorkerCancellation( BackgroundWorker worker ) {
   _worker = worker;
  }

  public bool Pending {
   get { return _worker.IsBusy && _worker.CancellationPending; }
  }
 }
}
