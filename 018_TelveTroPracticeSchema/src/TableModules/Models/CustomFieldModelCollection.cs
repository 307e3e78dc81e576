/*
 * Exposes a model list to data binding with the item type's browsable properties plus extra
 * columns for custom field values. GetItemProperties builds the descriptor set on its first call
 * and caches it, adding one descriptor for each visible column of the optional custom field query.
 * Later calls reuse that cached array. Each custom descriptor reads its value from the model's
 * backing data row by column name and writes back to that row. When the column is persisted and
 * the model supports custom fields, the write is also saved through the data service.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.TableModules.Models
{
	public class CustomFieldModelCollection< TItemType > : ModelList< TItemType >, ITypedList where TItemType : ModelBase
	{
		[CanBeNull] private readonly CustomFieldValueQueryReference _customFieldValueQuery;
		[CanBeNull] private readonly ICommonDataService _dataService;
		/// <summary>
		/// Descriptors built on the first GetItemProperties call and reused on every later call.
		/// </summary>
		private PropertyDescriptor[] _list;

		public CustomFieldModelCollection( [CanBeNull] CustomFieldValueQueryReference customFieldValueQuery, [CanBeNull] ICommonDataService dataService )
		{
			_customFieldValueQuery = customFieldValueQuery;
			_dataService = dataService;
		}

		public CustomFieldValueQueryReference CustomFieldValueQueryReference
		{
			get { return _customFieldValueQuery; }
		}

		#region ITypedList Members

		public string GetListName( PropertyDescriptor[] listAccessors )
		{
			return null;
		}

		public PropertyDescriptorCollection GetItemProperties( PropertyDescriptor[] listAccessors )
		{
			if(_list == null)
			{
				var propertyList = new List< PropertyDescriptor >();

				var typeProperties = TypeDescriptor.GetProperties( typeof(TItemType) );
				foreach(PropertyDescriptor p in typeProperties)
				{
					// Properties marked Browsable(false) are skipped. Properties with no Browsable
					// attribute count as browsable, because the attribute collection falls back to
					// the attribute's default.
					if(p.Attributes.Contains( BrowsableAttribute.Yes ))
						propertyList.Add( p );
				}

				if(_customFieldValueQuery != null)
				{
					foreach(var customColumn in _customFieldValueQuery.Columns.VisibleColumns)
					{
						var invisibleAttribute = customColumn.Invisible ? InvisibleAttribute.Yes : InvisibleAttribute.No;

						// The column name becomes the descriptor name used to index the model's
						// data row, and the display name and invisibility flag travel as
						// attributes.
						propertyList.Add( new CustomFieldPropertyDescriptor( _dataService, customColumn.ColumnName, new Attribute[]
							{
								new DisplayNameAttribute( customColumn.DisplayName ), invisibleAttribute, BrowsableAttribute.No
							}, customColumn ) );
					}
				}

				_list = propertyList.ToArray();
			}

			return new PropertyDescriptorCollection( _list );
		}

		#endregion

		#region Nested type: CustomFieldPropertyDescriptor

		private class CustomFieldPropertyDescriptor : PropertyDescriptor
		{
			private readonly CustomFieldValueColumn _column;
			[CanBeNull] private readonly ICommonDataService _dataService;

			public CustomFieldPropertyDescriptor( [CanBeNull] ICommonDataService dataService, [NotNull] string name, Attribute[] attributes, CustomFieldValueColumn column )
				: base( name, attributes )
			{
				_column = column;
				_dataService = dataService;
			}

			#region Overrides

			public override bool CanResetValue( object component )
			{
				return false;
			}

			public override object GetValue( object component )
			{
				var dataRow = ( (ModelBase)component ).DataSourceRow;
				var valueColumn = dataRow.Table.Columns[Name];
				// A row whose table lacks this column yields DBNull instead of throwing.
				var value = valueColumn == null ? DBNull.Value : dataRow[valueColumn];

				// Boolean columns turn anything but a true value, DBNull included, into false.
				if(_column.DataType == typeof(bool))
					return Equals( true, value );

				return value;
			}

			public override void ResetValue( object component )
			{
				throw new NotSupportedException();
			}

			public override void SetValue( object component, [CanBeNull] object value )
			{
				( (ModelBase)component ).DataSourceRow[Name] = value ?? DBNull.Value;

				var customizable = component as ModelBaseWithCustomFields;
				// The data row is updated in every case, but only persisted columns on models that
				// support custom fields are saved through the data service.
				if(_column.IsPersisted && customizable != null)
				{
					customizable.SetCustomValue( _dataService, _column.CustomFieldRow, value );
				}
			}

			public override bool ShouldSerializeValue( object component )
			{
				return false;
			}

			public override Type ComponentType
			{
				get { return typeof(ModelBase); }
			}

			public override bool IsReadOnly
			{
				// Binding clients see the column as editable only when a data service was
				// supplied.
				get { return _dataService == null; }
			}

			public override Type PropertyType
			{
				get { return _column.DataType; }
			}

			#endregion
		}

		#endregion
	}
}
