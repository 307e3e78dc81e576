using System;
using System.ComponentModel;

namespace TelveTro.Common.ProgressDialog
{
	/// <summary>
	/// AsyncOperation.Target: the operation's ISynchronizeInvoke, with a params Invoke so DoWork can
	/// write Target.Invoke(method, a, b). Without an inner target calls run on the calling thread.
	/// </summary>
	public sealed class SynchronizeInvokeTarget : ISynchronizeInvoke
	{
		private readonly ISynchronizeInvoke _inner;

		internal SynchronizeInvokeTarget(ISynchronizeInvoke inner)
		{
			_inner = inner;
		}

		public bool InvokeRequired => _inner != null && _inner.InvokeRequired;

		public object Invoke(Delegate method, params object[] args)
		{
			return _inner != null ? _inner.Invoke(method, args) : method.DynamicInvoke(args);
		}

		public IAsyncResult BeginInvoke(Delegate method, object[] args)
		{
			if (_inner == null) throw new InvalidOperationException("The operation has no target to invoke on.");
			return _inner.BeginInvoke(method, args);
		}

		public object EndInvoke(IAsyncResult result)
		{
			if (_inner == null) throw new InvalidOperationException("The operation has no target to invoke on.");
			return _inner.EndInvoke(result);
		}
	}
}
