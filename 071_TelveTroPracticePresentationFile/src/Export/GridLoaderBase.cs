/*
 * Loads rows into a grid through a BackgroundWorker, either on the caller's thread or in the
 * background, and raises LoadCompleted when a background run ends. Load and LoadAsync clear the
 * grid's rows, then run the subclass's DoWork(A). Each new row is sent through ReportProgress
 * inside a LoadGridResult; the worker hands it to HandleProgress, which adds the row and refreshes
 * the grid. A lock guards start, cancel and dispose; a start while busy is ignored without
 * clearing the grid.
 */
using System;
using System.ComponentModel;
using System.Threading;

namespace TelveTro.Practice.Presentation.File.Export {
 public abstract class GridLoaderBase<A,R,T> : Component
  where A : LoadGridArgument<T>
  where R : LoadGridResult<T>
  where T : GridRowBase {
  private readonly BackgroundWorker _worker = new BackgroundWorker();
  private readonly Object _lock = new Object();
  private bool _disposed;
  private bool _isWorking;

  protected GridLoaderBase() {
   _worker.WorkerReportsProgress = true;
   _worker.WorkerSupportsCancellation = true;
   _worker.DoWork += Worker_DoWork;
   _worker.ProgressChanged += Worker_ProgressChanged;
   _worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
  }

  public event AsyncCompletedEventHandler LoadCompleted;

  public bool IsBusy {
   get {
    lock( _lock ) {
     return _worker.IsBusy;
    }
   }
  }

  public void Load(A argument) {
   lock( _lock ) {
    if( _worker.IsBusy ) {
     return;
    }
    // A null argument or Grid fails here, before any work starts.
    argument.Grid.Rows.Clear();
    DoWork(new DoWorkEventArgs(argument));
   }
  }

  public void LoadAsync(A argument) {
   lock( _lock ) {
    if( _worker.IsBusy ) {
     return;
    }
    argument.Grid.Rows.Clear();
    _worker.RunWorkerAsync(argument);
   }
  }

  public void CancelLoadAsync() {
   CancelLoadAsync(false);
  }

  public void CancelLoadAsync(bool waitUntilCancelled) {
   lock( _lock ) {
    if( _worker.IsBusy ) {
     _worker.CancelAsync();
     if( waitUntilCancelled ) {
      // Sleeps in one-second steps while holding the lock, so a waiting cancel delays any other
      // start or IsBusy read.
      while( _isWorking ) {
       Thread.Sleep(1000);
      }
     }
    }
   }
  }

  protected override void Dispose(bool disposing) {
   if( disposing && !_disposed ) {
    lock( _lock ) {
     CancelLoadAsync(true);
     if( !_worker.IsBusy ) {
      _worker.Dispose();
     }
     _disposed = true;
    }
   }
   base.Dispose(disposing);
  }

  protected virtual void OnLoadCompleted(AsyncCompletedEventArgs e) {
   if( LoadCompleted != null ) {
    LoadCompleted(this, e);
   }
  }

  protected virtual void HandleProgress(R result) {
   // Overrides that do not call the base lose the default add-and-refresh of each row.
   result.Grid.Rows.Add(result.NewRow);
   result.Grid.UpdateGrid();
  }

  protected void ReportProgress(int percent, R result) {
   _worker.ReportProgress(percent,result);
  }

  protected bool CancellationIsPending() {
   return _worker.CancellationPending;
  }

  protected abstract void DoWork(A argument);

  private void DoWork(DoWorkEventArgs e) {
   if( e == null ) {
    return;
   }
   // A cancel requested before work begins ends the run at once with Cancel set and no rows
   // loaded.
   if( _worker.CancellationPending ) {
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
   } else if( e.Error != null ) {
    args = new AsyncCompletedEventArgs(e.Error, false, null);
   } else {
    args = new AsyncCompletedEventArgs(null, false, e.Result);
   }
   OnLoadCompleted(args);
  }

  private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e) {
   if( e == null ) {
    return;
   }
   // Progress reports whose user state is not an R are dropped silently.
   if( e.UserState == null ) {
    return;
   }
   var result = e.UserState as R;
   if( result != null ) {
    HandleProgress(result);
   }
  }

  private void Worker_DoWork(object sender, DoWorkEventArgs e) {
   _isWorking = true;
   try {
    DoWork(e);
    if( _worker.CancellationPending ) {
     e.Cancel = true;
    }
   } finally {
    _isWorking = false;
   }
  }
 }
}
