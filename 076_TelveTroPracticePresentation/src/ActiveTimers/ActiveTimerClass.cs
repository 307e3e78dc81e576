/*
 * Links an active timer, identified by its timer key and sheet entry key, to an external process.
 * When that process closes or raises its stop-timer event, the shared ActiveTimerManager is told
 * to stop this timer. The handlers are subscribed when a process is assigned through
 * ExternalProcess. Dispose unsubscribes them, disposes the process and drops the reference.
 */
using System;
using System.ComponentModel;

namespace TelveTro.Practice.Presentation.ActiveTimers
{
  public class ActiveTimerClass : Component
  {
    private int _timerKey;
    private int _sheetEntryKey;
    private readonly string _userName;
    private IExternalProcess _externalProcess;
    private bool _disposed;

    /// <summary>
    /// Initializes a new instance of the <see cref="ActiveTimerClass"/> class.
    /// </summary>
    public ActiveTimerClass(string userName)
    {
      _userName = userName;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ActiveTimerClass"/> class.
    /// </summary>
    public ActiveTimerClass(
      string userName,
      int timerKey,
      int sheetEntryKey)
      : this(userName)
    {
      SheetEntryKey = sheetEntryKey;
      TimerKey = timerKey;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ActiveTimerClass"/> class.
    /// </summary>
    public ActiveTimerClass(
      string userName,
      int timerKey,
      int sheetEntryKey,
      IExternalProcess externalProcess)
      : this(userName, timerKey, sheetEntryKey)
    {
      ExternalProcess = externalProcess;
    }

    public string UserName
    {
      get { return _userName; }
    }

    public int TimerKey
    {
      get { return _timerKey; }
      set { _timerKey = value; }
    }

    public int SheetEntryKey
    {
      get { return _sheetEntryKey; }
      set { _sheetEntryKey = value; }
    }

    public IExternalProcess ExternalProcess
    {
      get { return _externalProcess; }
      set
      {
        // Handlers are subscribed only for a non-null process, and assigning null clears the
        // reference without subscribing.
        _externalProcess = value;
        if (_externalProcess != null)
        {
          _externalProcess.ApplicationClosed += _externalProcess_ApplicationClosed;
          _externalProcess.StopTimerEvent += _externalProcess_StopTimerEvent;
        }
      }
    }

    private void _externalProcess_ApplicationClosed(object sender, EventArgs e)
    {
      // _timerKey is read when the event fires, so changing TimerKey after wiring changes which
      // timer is stopped.
      ActiveTimerManager.Instance.StopTimer(_timerKey, sender);
    }

    private void _externalProcess_StopTimerEvent(object sender, EventArgs e)
    {
      ActiveTimerManager.Instance.StopTimer(_timerKey, sender);
    }

    protected override void Dispose(bool disposing)
    {
      if (!_disposed)
      {
        if (disposing)
        {
          // Unsubscribing before disposing keeps the process's events from reaching this timer
          // during teardown, and the timer disposes the process it was given.
          if (_externalProcess != null)
          {
            _externalProcess.ApplicationClosed -= _externalProcess_ApplicationClosed;
            _externalProcess.StopTimerEvent -= _externalProcess_StopTimerEvent;
            _externalProcess.Dispose();
            _externalProcess = null;
          }
        }
        base.Dispose(disposing);
      }
      // The flag is set on both the disposing and finalizer paths, so any later Dispose call does
      // nothing.
      _disposed = true;
    }
  }
}
