/*
 * Keeps one registry of table privilege objects for this assembly, keyed by table name without
 * regard to case. The single instance is built when the class is first used: each exported
 * concrete ITablePrivileges class is asked for its public static Instance value, which is stored
 * under its TableName. Creation failures and duplicate names are gathered and reported together in
 * one exception, so a single bad class stops the whole registry from loading. ForTable then
 * answers lookups from the stored list.
 */
using System;
using System.Collections.Generic;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using TelveTro.Common;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	/// <summary>
	/// Provides access to tables privilege objects by name.
	/// </summary>
	public class TablePrivilegesFactory
	{
	    /// <summary>
	    /// Built by the static initializer, so an exception from the constructor surfaces as
	    /// TypeInitializationException on first access to the class.
	    /// </summary>
	    private static readonly TablePrivilegesFactory _instance = new TablePrivilegesFactory();
	    private readonly SortedList<string,ITablePrivileges>    _allTablePrivileges;

	    private TablePrivilegesFactory() : this(Assembly.GetExecutingAssembly()) {}

	    /// <summary>
	    /// Gets the instance of the factory.
	    /// </summary>
	    /// <value>The instance.</value>
	    public static TablePrivilegesFactory Instance
	    {
	        get {return _instance;}
	    }

	    private TablePrivilegesFactory(Assembly tablePrivilegesAssembly)
	    {
	        // Keys are case-insensitive, so ForTable("staff") and ForTable("Staff") return the
	        // same entry.
	        _allTablePrivileges=new SortedList<string, ITablePrivileges>(StringComparer.InvariantCultureIgnoreCase);
	        StringBuilder errorMessageBuilder = new StringBuilder();
	        foreach (Type type in tablePrivilegesAssembly.GetExportedTypes())
	        {
	            if (type.IsClass && !type.IsAbstract && typeof(ITablePrivileges).IsAssignableFrom(type))
	            {
	                ITablePrivileges tablePrivileges;
	                try
	                {
	                    tablePrivileges = CreateTablePrivileges(type);
	                }
	                catch (Exception ex)
	                {
	                    // The innermost exception's message is recorded, for example the cause
	                    // wrapped in a TargetInvocationException when an Instance getter throws.
	                    Exception    inner = ex;
                        while (inner.InnerException != null)
	                    {
	                        inner = inner.InnerException;
	                    }
	                    errorMessageBuilder.AppendLine();
	                    errorMessageBuilder.Append(StringFormatter.Format("Couldn't create table privileges for {0}: {1}", type.FullName, inner.Message));
	                    continue;
	                }

	                ITablePrivileges otherPrivileges;
	                // On a duplicate name the first class keeps its entry, and both type names go
	                // into the error text.
	                if (_allTablePrivileges.TryGetValue(tablePrivileges.TableName, out otherPrivileges))
	                {
	                    errorMessageBuilder.AppendLine();
	                    errorMessageBuilder.Append(StringFormatter.Format("Table privileges classes {0} and {1} have the same table name.", otherPrivileges.GetType().FullName, tablePrivileges.GetType().FullName));
	                }
	                else
	                {
	                    _allTablePrivileges.Add(tablePrivileges.TableName,tablePrivileges);
	                }
	            }
	        }

	        if (errorMessageBuilder.Length>0)
	        {
	            // Thrown only after every type has been tried, so the message lists all problems
	            // at once.
	            throw new InvalidOperationException("Errors occurred while loading table privileges objects:"+errorMessageBuilder);
	        }
	    }

	    /// <summary>
	    /// Reads the type's public static Instance property. A missing property or a null value
	    /// throws NotSupportedException, which the constructor records.
	    /// </summary>
	    private static ITablePrivileges CreateTablePrivileges(Type type)
	    {
	        if (type==null)	throw new ArgumentNullException("type");

	        ITablePrivileges columnCollection;
	        PropertyInfo instanceProperty=type.GetProperty("Instance",BindingFlags.Static|BindingFlags.Public);
	        if (instanceProperty!=null)
	        {
	            columnCollection=(ITablePrivileges)instanceProperty.GetValue(null,null);
	        }
	        else
	        {
	            throw new NotSupportedException(StringFormatter.Format("Table privileges {0} does not have the required public static Instance property.",type.Name));
	        }

	        if (columnCollection==null)	throw new NotSupportedException("No table privileges found for type named "+type.Name);
	        return columnCollection;
	    }

	    /// <summary>
	    /// Gets the table privileges for the specified table.
	    /// </summary>
	    /// <param name="tableName">Name of the table.</param>
	    /// <returns></returns>
	    public ITablePrivileges ForTable(string tableName)
	    {
	        if (tableName==null)	throw new ArgumentNullException("tableName");
	        if (tableName.Length==0)	throw new ArgumentOutOfRangeException("tableName");

	        ITablePrivileges  result;
	        // An unknown name leaves the result null, while null and empty names throw before the
	        // lookup.
	        _allTablePrivileges.TryGetValue(tableName,out result);

	        return result;
	    }
	}
}
