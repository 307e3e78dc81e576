/*
 * Resolves the server-side module for a table name. A module class in this namespace is created by
 * reflection when one exists; otherwise a client module, or a generic one, is wrapped in
 * GenericServerTableModule.
 */
using System;
using System.Data;
using System.Reflection;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.TypedDataSets;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	public static class ServerTableModuleFactory
	{
		public static IServerTableModule GetModule(string primaryTableName,DataSet data,ServerTableModuleContext context)
		{
			// Underscores are dropped, so "Staff_Rate_Table" becomes
			// "TelveTro.PracticeSchema.Server.TableModules.StaffRateTableModule", and the type
			// lookup is case-sensitive.
			string      className      =StringFormatter.Format("{0}.{1}Module",typeof(ServerTableModuleFactory).Namespace,primaryTableName.Replace("_",""));
			object[]    constructorArgs=new object[] {data,context};
			object      result         =CreateModuleInstance(className,constructorArgs);

			IServerTableModule  module=result as IServerTableModule;
			// Null when no such type exists in this assembly or the type is not an
			// IServerTableModule; the fallback below then builds the wrapper.
			if (module==null)
			{
				TableModuleBase    clientTableModule=TableModuleFactory.GetModule(primaryTableName,data,context.DataService);
				if (clientTableModule==null)	clientTableModule=new GenericClientTableModule(primaryTableName,data,context.DataService);
				module=new GenericServerTableModule(clientTableModule,context);
			}

			return module;
		}

		#region Constructor Invocation
		private static object CreateModuleInstance(string typeName,object[] args)
		{
			return Assembly.GetExecutingAssembly().CreateInstance(typeName,false,BindingFlags.CreateInstance,null,args,null,new object[0]);
		}

		#endregion
	}
}
