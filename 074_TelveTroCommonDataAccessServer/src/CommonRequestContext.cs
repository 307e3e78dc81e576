/*
 * Tracks one database connection and transaction for a request as a stack of nested Read and Write
 * states. Seize pushes a state and Release pops it. Only the outermost level really commits or
 * rolls back the transaction; nested levels just mark their own entry Committed or Failed, and
 * Release copies a Failed inner entry to its parent. When the last state is popped, the connection
 * is disposed. Post-commit actions wait until RunPostCommitActions runs them after a real commit,
 * and stack traces recorded from other threads make Release log and throw a
 * MultipleThreadException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using TelveTro.Common.Log;
using TelveTro.Common.Security;

namespace TelveTro.Common.DataAccess.Server
{
	public class CommonRequestContext : IDisposable
	{
		/// <summary>
		/// The last element is the current state, and the count is the nesting depth, so a count of
		/// 1 is the outermost level.
		/// </summary>
		private readonly List<ContextState> _stateStack = new List<ContextState>();
		private readonly Lazy<Queue<Action>> _lzyPostCommitActionQueue = new Lazy<Queue<Action>>( );
		private readonly Lazy<List<StackTrace>> _lzyMultipleThreadStackTraceList = new Lazy<List<StackTrace>>( );
		private DbConnection _connection;

		/// <summary>
		/// Created on the first read of SharedItems, so it stays null until some code asks for it.
		/// </summary>
		internal Hashtable _sharedItems;
		private bool _committed;
		public readonly Thread OwningThread;

		/// <summary>
		/// Opens the connection and begins the transaction at once, so CurrentTransaction is set
		/// before any state is seized; if Open or BeginTransaction throws, the connection is
		/// disposed and the exception is rethrown.
		/// </summary>
		public CommonRequestContext( CommonDataService dataSvc, IsolationLevel isolationLevel )
		{
			this.DataService = dataSvc;
			this.OwningThread = Thread.CurrentThread;
			this._connection = this.DataService.DataAccessProvider.CreateConnection( this.DataService.DataAccessProvider.ConnectionString );
			try {
				this._connection.Open( );
				this.CurrentTransaction = this._connection.BeginTransaction( isolationLevel );
			} catch (Exception) {
				if (this._connection != null) {
					this._connection.Dispose( );
				}
				throw;
			}
		}

		public CommonDataService DataService { get; private set; }

		/// <summary>
		/// True when two or more states are stacked, e.g. Write then Read; at depth 1, Commit and
		/// Rollback act on the real transaction.
		/// </summary>
		internal bool InNestedRequest {
			get { return _stateStack.Count > 1; }
		}


		public Hashtable SharedItems {
			get { return _sharedItems ?? ( _sharedItems = new Hashtable( ) ); }
		}

		public DbTransaction CurrentTransaction { get; private set; }

		/// <summary>
		/// Runs only for the outermost commit, after the state is already Failed and before the
		/// transaction commits; if it throws, the transaction is left uncommitted and the state
		/// stays Failed.
		/// </summary>
		protected virtual void OnCommitting( ) { }

		/// <summary>
		/// Call Commit when all work in the context must be persisted.
		/// </summary>
		public void Commit( )
		{
			if (this._stateStack.Count == 0) {
				throw new InvalidOperationException( "Commit cannot be called outside of a context." );
			}
			// Only a Read or Write entry can commit; a Committed or Failed entry throws, so a
			// second commit at one level, or a commit after a nested failure was copied upward, is
			// rejected.
			ContextState currentContextState = this.GetCurrentContextState( );
			if (currentContextState != ContextState.Write && currentContextState != ContextState.Read) {
				throw new InvalidOperationException( "CommonRequestContext cannot Commit when in state " + this.GetCurrentContextState( ) );
			}
			if (!this.InNestedRequest) {
				// in case we die in the middle, let the next guy know we are in a bad state
				this.SetCurrentContextState( ContextState.Failed );

				this.OnCommitting( );

				// CurrentTransaction is cleared before Commit, so it is null afterwards whether or
				// not the commit succeeded.
				DbTransaction transaction = this.CurrentTransaction;
				this.CurrentTransaction = null;
				try {
					transaction.Commit( );
				} catch (DbException ex) {
					// If the handler returns instead of throwing, execution falls through and the
					// context is still marked committed.
					this.DataService.DataAccessProvider.HandleRetryableDbException( ex );
				}
				this._committed = true;
			}
			// At a nested level this is the only effect; the outer level's Commit does the real
			// work.
			this.SetCurrentContextState( ContextState.Committed );
		}

		public void Rollback( )
		{
			if (this._stateStack.Count == 0) {
				throw new InvalidOperationException( "Rollback cannot be called outside of a context." );
			}
			// Example: an inner Write level rolls back, so its entry becomes Failed; Release
			// copies Failed to the outer entry, and the outer Commit then throws.
			this.SetCurrentContextState( ContextState.Failed );

			if (!this.InNestedRequest) {
				DbTransaction transaction = this.CurrentTransaction;
				this.CurrentTransaction = null;
				transaction.Rollback( );
			}
		}

		/// <summary>
		/// This method should only be called by database abstraction layer implementations
		/// </summary>
		public void AddIntegrityConstraintTest( Action test )
		{
			this.DataService.AddIntegrityConstraintTest( test );
		}

		/// <summary>
		/// This method adds a DataSet to be processed as a trigger.
		/// </summary>
		/// <param name="dataSet">DataSet containing DataTable to be updated.</param>
		public void AddTriggeredAction( DataSet dataSet, Action<DataSet> processErrorsAction )
		{
			DataService.AddTriggeredAction( ( ) => dataSet, processErrorsAction );
		}

		public void AddTriggeredAction( Func<DataSet> makeDataSet, Action<DataSet> processErrorsAction )
		{
			this.DataService.AddTriggeredAction( makeDataSet, processErrorsAction );
		}

		public void EnqueuePostCommitAction( Action action )
		{
			// Queued actions run only after an outermost commit, in the order they were queued.
			this._lzyPostCommitActionQueue.Value.Enqueue( action );
		}

		internal void RunPostCommitActions( )
		{
			// Nothing runs when the transaction was never committed or nothing was queued; each
			// action is dequeued before it runs, so one that throws is not rerun and the actions
			// after it stay queued, while actions queued during the loop also run.
			if (this._committed && this._lzyPostCommitActionQueue.IsValueCreated) {
				Queue<Action> queue = this._lzyPostCommitActionQueue.Value;
				while (queue.Count > 0) {
					Action action = queue.Dequeue( );
					action( );
				}
			}
		}

		internal void AddMultipleThreadStackTrace( StackTrace multipleThreadStackTrace )
		{
			this._lzyMultipleThreadStackTraceList.Value.Add( multipleThreadStackTrace );
		}

		internal MultipleThreadException GetMultipleThreadException( )
		{
			// This first instance only supplies the default message text; the returned exception
			// carries that text followed by each recorded trace and an end marker.
			MultipleThreadException multiEx = new MultipleThreadException( );
			var messageBuilder = new StringBuilder( );
			messageBuilder.AppendLine( multiEx.Message );
			foreach (var trace in this._lzyMultipleThreadStackTraceList.Value) {
				messageBuilder.Append( trace );
				messageBuilder.AppendLine( "-- end of stack trace --" );
			}
			return new MultipleThreadException( messageBuilder.ToString( ) );
		}

		public void Dispose( )
		{
			// Delegates to the data service instead of calling Release directly, so a using block
			// hands the context back to DataService.
			this.DataService.ReleaseRequestContext( this );
		}

		internal void Seize( ContextState state )
		{
			this.PushState( state );
		}

		internal int Release( )
		{
            //if write context do a final rollback if not already committed
            //this forces the closing of the data reader if still open, which would otherwise prevent pooling of the connection instance
            if (this.GetCurrentContextState( ) == ContextState.Write) {
                this.Rollback( );
            }

			// After the pop, stateCount is the remaining depth.
			ContextState oldState = this.PopState( );
			int stateCount = this._stateStack.Count;
			// A Failed inner level marks its parent Failed, so the outer Commit will throw.
			if (oldState == ContextState.Failed && stateCount > 0) {
				this.SetCurrentContextState( ContextState.Failed );
			}

			// The connection lives until the outermost state is released, and afterwards the field
			// is null.
			if (stateCount == 0 && this._connection != null) {
				this.MaybeClearConnectionFromPool( );
				this._connection.Dispose( );
				this._connection = null;
			}
			// Once any trace has been recorded from another thread, every Release throws, after
			// the connection handling above; the current trace is appended first, the outermost
			// release logs an error and nested ones log a warning.
			if (this._lzyMultipleThreadStackTraceList.IsValueCreated && this._lzyMultipleThreadStackTraceList.Value.Count > 0) {
				this._lzyMultipleThreadStackTraceList.Value.Add( new StackTrace( ) );
				MultipleThreadException exception = GetMultipleThreadException( );
				if (stateCount == 0) {
					Logger.Error( exception );
				} else {
					Logger.Warning( exception );
				}
				throw exception;
			}
			if (stateCount < 0) {
				throw new InvalidOperationException( "Too many RequestContext.Dispose() calls." );
			}
			return stateCount;
		}

		private void MaybeClearConnectionFromPool( )
		{
			// Only SqlClient connections are examined; other providers return at once.
			if (!( this._connection is System.Data.SqlClient.SqlConnection )) {
				return;
			}
			// Walks the non-public members InnerConnection, Parser, _physicalStateObj and _bTmp by
			// reflection, and stops without clearing anything when a member is missing or null;
			// when the _bTmp buffer is longer than DataSetTools.MaxElementSize, the pool for this
			// connection is cleared before it is disposed.
			System.Reflection.PropertyInfo innerConnectionProperty = this._connection.GetType( ).GetProperty( "InnerConnection", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance );
			if (!( innerConnectionProperty == null )) {
				object innerConnection = innerConnectionProperty.GetValue( this._connection, null );
				if (!( innerConnection == null)) {
					System.Reflection.PropertyInfo parserProperty = innerConnection.GetType( ).GetProperty( "Parser", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance );
					if (!( parserProperty == null)) {
						object parser = parserProperty.GetValue( innerConnection, null );
						if (!( parser == null)) {
							System.Reflection.FieldInfo physicalStateObjField = parser.GetType( ).GetField( "_physicalStateObj", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance );
							if (!( physicalStateObjField == null)) {
								object physicalStateObj = physicalStateObjField.GetValue( parser );
								if (!( physicalStateObj == null)) {
									System.Reflection.FieldInfo btmpField = physicalStateObj.GetType( ).GetField( "_bTmp", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance );
									if (!( btmpField == null )) {
                                        byte[] btmp = btmpField.GetValue( physicalStateObj ) as byte[];
										if (btmp != null && btmp.Length > DataSetTools.MaxElementSize) {
											System.Data.SqlClient.SqlConnection.ClearPool( (System.Data.SqlClient.SqlConnection)this._connection );
										}
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// These helpers act on the top entry and need a non-empty stack.
		/// </summary>
		private void SetCurrentContextState( ContextState value )
		{
			this._stateStack[this._stateStack.Count - 1] = value;
		}

		private ContextState GetCurrentContextState( )
		{
			return this._stateStack[this._stateStack.Count - 1];
		}

		private void PushState( ContextState state )
		{
			// Only Read and Write may be pushed; Committed and Failed arise only by replacing the
			// top entry. A Read inside a Write is allowed, but a Write inside a Read throws.
			if (state != ContextState.Read && state != ContextState.Write) {
				throw new ArgumentOutOfRangeException( "state", Translate.DeveloperInfo( "Invalid state to push on context state stack: " + state ) );
			}
			if (state == ContextState.Write && this._stateStack.Count > 0 && this.GetCurrentContextState( ) == ContextState.Read) {
				throw new InvalidOperationException( "Cannot enter a write context while in a read context." );
			}
			this._stateStack.Add( state );
		}

		private ContextState PopState( )
		{
			ContextState result = this.GetCurrentContextState( );
			this._stateStack.RemoveAt( this._stateStack.Count - 1 );
			return result;
		}

		internal enum ContextState
		{
			Read,
			Write,
			Committed,
			Failed
		}
	}
}
