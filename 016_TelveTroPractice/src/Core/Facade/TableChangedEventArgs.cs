namespace TelveTro.Practice.Core.Facade
{
	using System;

	/// <summary>
	/// Names a setup facade and one of its tables for table-change notifications.
	/// </summary>
	public class TableChangedEventArgs : EventArgs
	{
		SetupFacade _facade;
		string _tableName;
		public TableChangedEventArgs(SetupFacade facade, string tableName)
		{
			_facade = facade;
			_tableName = tableName;
		}

		/// <summary>
		/// Gets or sets the facade.
		/// </summary>
		/// <value>The facade.</value>
		public SetupFacade Facade
		{
			get { return _facade; }
			set
			{
				// The setters compare before assigning, so assigning the current value changes
				// nothing.
				if (value != _facade)
					_facade = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the table.
		/// </summary>
		/// <value>The name of the table.</value>
		public string TableName
		{
			get { return _tableName; }
			set
			{
				if (value != _tableName)
					_tableName = value;
			}
		}
	}
}
