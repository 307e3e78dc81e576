/*
 * Runs an export through a BackgroundWorker, either on the caller's thread or in the background,
 * and forwards the worker's progress and completion as ExportProgressChanged and ExportCompleted.
 * Subclasses implement DoWork(A), call ReportProgress to send progress and check Cancellation to
 * stop early. A lock guards starting, cancelling and disposing, and a start is ignored while the
 * worker is busy. The _isWorking flag is true only while the worker's DoWork handler runs, which
 * lets a cancelling caller wait for it to end.
 */
using System;
using System.ComponentModel;
using System.Threading;

namespace TelveTro.Practice.Presentation.File.Export {
 public abstract class ExporterBase<A,R> : Component
  where A : class
  where R : class {

  private readonly ICancellation _cancellation;
  private readonly BackgroundWorker _worker = new BackgroundWorker();
  private readonly Object _lock = new Object();
  private bool _disposed;
  private bool _isWorking;

  protected ExporterBase() {
   _worker.WorkerReportsProgress = true;
   _worker.WorkerSupportsCancellation = true;
   _worker.DoWork += Worker_DoWork;
   _worker.ProgressChanged += Worker_ProgressChanged;
   _worker.RunWorkerCompleted += Worker_RunWorkerCompleted;

   // Cancellation reports pending only while the worker is busy and a cancel was requested.
   _cancellation = new WorkerCancellation(_worker);
  }

  public event AsyncCompletedEventHandler ExportCompleted;
  public event ProgressChangedEventHandler ExportProgressChanged;

  public bool IsBusy {
   get {
    lock( _lock ) {
     return _worker.IsBusy;
    }
   }
  }

  public void Export(A argument) {
   lock( _lock ) {
    if( _worker.IsBusy ) {
     return;
    }
    // Runs on the calling thread and raises no ExportCompleted; exceptions from DoWork reach the
    // caller directly.
    DoWork(new DoWorkEventArgs(argument));
   }
  }

  public void ExportAsync(A argument) {
   lock( _lock ) {
    if( _worker.IsBusy ) {
     return;
    }
    _worker.RunWorkerAsync(argument);
   }
  }

  public void CancelExportAsync() {
   CancelExportAsync(false);
  }

  public void CancelExportAsync(bool waitUntilCancelled) {
   lock( _lock ) {
    if( _worker.IsBusy ) {
     _worker.CancelAsync();
     if( waitUntilCancelled ) {
      // Polls once a second while holding the lock, so Export, ExportAsync and IsBusy calls block
      // until the worker's handler exits.
      while( _isWorking ) {
       Thread.Sleep(1000);
      }
     }
    }
   }
  }

  protected virtual void OnExportCompleted(AsyncCompletedEventArgs e) {
   if( ExportCompleted != null ) {
    ExportCompleted(this, e);
   }
  }

  protected virtual void OnExportProgressChanged(ProgressChangedEventArgs e) {
   if( ExportProgressChanged != null ) {
    ExportProgressChanged(this, e);
   }
  }

  protected override void Dispose(bool disposing) {
   if( disposing && !_disposed ) {
    lock( _lock ) {
     CancelExportAsync(true);
     if( !_worker.IsBusy ) {
      _worker.Dispose();
     }
     _disposed = true;
    }
   }
   base.Dispose(disposing);
  }

  protected virtual void HandleProgress(R result) {
  }

  protected void ReportProgress(int percent, R result) {
   _worker.ReportProgress(percent,result);
  }

  protected ICancellation Cancellation {
   get { return _cancellation; }
  }
  protected abstract void DoWork(A argument);

  private void DoWork(DoWorkEventArgs e) {
   if( e == null ) {
    return;
   }
   // _isWorking is set only on the worker path, so the synchronous Export path never stops here
   // for cancellation.
   if( _isWorking && _worker.CancellationPending ) {
    e.Cancel = true;
    return;
   }
   var argument = e.Argument as A;
   if( argument == null ) {
    throw new ArgumentException("The argument passed is not of the correct type.");
   }
   DoWork(argument);
  }

  private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
   AsyncCompletedEventArgs args;
   if( e.Cancelled ) {
    args = new AsyncCompletedEventArgs(null, true, null);
   } else {
    // Result is read only when there was no error, because reading it after an error throws.
    args = new AsyncCompletedEventArgs(e.Error, false, e.Error == null ? e.Result : null);
   }
   OnExportCompleted(args);
  }

  private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e) {
   OnExportProgressChanged(e);
  }

  private void Worker_DoWork(object sender, DoWorkEventArgs e) {
   _isWorking = true;
   try {
    DoWork(e);
    if( _worker.CancellationPending ) {
     e.Cancel = true;
    }
   }
   finally {
    _isWorking = false;
   }
  }
 }
}
