/*
 * Wraps an AsyncOperationEx so that a caller can set its input and start it through an
 * AsyncOperationLimiter in one call. The optional completed, cancelled and failed handlers are
 * subscribed to the limiter once, at construction. Start writes the input onto the operation
 * before starting the limiter. Output reads the result straight from the operation. Disposing
 * releases the limiter at most once.
 */
using System;
using System.Threading;
using JetBrains.Annotations;

namespace TelveTro.Practice.Infolets
{
	internal class LimitedAsyncOperation<InputDataType, OutputDataType> :
	IDisposable
  {
    public LimitedAsyncOperation(
      [NotNull] AsyncOperationEx<InputDataType, OutputDataType> asyncOperation,
	    [NotNull] System.ComponentModel.ISynchronizeInvoke target,
	    [CanBeNull] EventHandler completedHandler,
	    [CanBeNull] EventHandler cancelledHandler,
	    [CanBeNull] ThreadExceptionEventHandler failedHandler)
    {
      if (asyncOperation == null)
      {
	      throw new ArgumentNullException("asyncOperation");
      }

      if (target == null)
      {
	      throw new ArgumentNullException("target");
      }

      _operation = asyncOperation;
      _limiter = new AsyncOperationLimiter(_operation, target);

      if (completedHandler != null)
      {
	      _limiter.Completed += completedHandler;
      }

      if (cancelledHandler != null)
      {
	      _limiter.Cancelled += cancelledHandler;
      }

      if (failedHandler != null)
      {
	      _limiter.Failed += failedHandler;
      }
    }

	  public void Start(InputDataType input)
	  {
      // The input has to be on the operation before the limiter starts it, because the limiter
      // only holds the operation.
      _operation.Input = input;
    	_limiter.Start();
    }

	  public OutputDataType Output
	  {
		  [Pure] get
		  {
			  return _operation.Output;
		  }
	  }

	  #region Implementation Details

	  /// <summary>
	  /// The finalizer calls this with false, which marks the instance disposed without touching
	  /// the limiter.
	  /// </summary>
	  private void Dispose(bool disposing)
    {
      if (!_disposed)
      {
	      if (disposing)
        {
          _limiter.Dispose();
        }
        _disposed = true;
      }
    }

    public void Dispose()
    {
      GC.SuppressFinalize(this);
      Dispose(true);
    }

    ~LimitedAsyncOperation()
    {
      Dispose(false);
    }

	  private readonly AsyncOperationEx<InputDataType, OutputDataType> _operation;
    private readonly AsyncOperationLimiter _limiter;
    private bool _disposed;

	  #endregion
  }
}
