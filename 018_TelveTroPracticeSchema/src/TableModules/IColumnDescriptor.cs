/*
 * Describes a table module column: its entity descriptor, its uniqueness, validation of a DataRow
 * under a culture and format, and error resolution through an ITableModule.
 */
using System;
using System.Data;
using System.Globalization;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.TableModules {
    public interface IColumnDescriptor {
        DataColumnDescriptor EntityColumnDescriptor { get; }

        bool Unique { get; }

        bool Validate( DataRow row , CultureInfo language , IFormatProvider format );

        bool ResolveErrors( DataRow row , ITableModule tableModule );
    }
}
