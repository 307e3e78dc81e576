using System;
using TelveTro.Common.Glossary;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Controls.DataFilters {
    /// <summary> A generic base class for doing lookups on the fly. </summary>
    public abstract class DataFilter : IEditorDataFilter {
        private readonly string _columnKey;
        private readonly bool _translate;

        protected DataFilter( string columnKey, bool translate ) {
            _translate = translate;
            _columnKey = columnKey;
        }

        /// <summary> Given the starting value, find results. </summary>
        protected abstract object GetConvertedValue( object findValue );

        /// <summary>
        /// Service for ContextDataFilter to encapsulate the exception.
        /// </summary>
        public static object ConversionArgsContextIsOk( EditorDataFilterConvertArgs conversionArgs ) {
            try {
                return conversionArgs.Context;
            } catch ( NullReferenceException ) {
                //the conversionArgs.Context throws a null reference exception
                //if it is empty... so we have to work around... wow!
                //http://forums.infragistics.com/forums/p/36208/194167.aspx#194167
                return null;
            }
        }

        /// <summary>
        /// Both directions run the same lookup, so the cell shows looked-up text while editing and
        /// while displayed.
        /// </summary>
        public virtual object Convert( EditorDataFilterConvertArgs conversionArgs ) {
            var direction = conversionArgs.Direction;
            if ( direction == ConversionDirection.DisplayToEditor || direction == ConversionDirection.EditorToDisplay ) //either way
            {
                // The context read goes through the wrapper because an empty context throws rather
                // than returning null; anything other than a grid cell is left unconverted.
                if ( ConversionArgsContextIsOk(conversionArgs) is not UltraGridCell cell ) {
                    return conversionArgs.Value;
                }

                // The lookup key comes from the named column of the same row, which may differ
                // from the column being drawn.
                UltraGridCell valueSourceCell = cell.Row.Cells[_columnKey];

                // A combo editor in display direction supplies the value being shown; otherwise
                // the stored cell value is used.
                object findValue = valueSourceCell.EditorComponentResolved is UltraCombo && conversionArgs.Direction == ConversionDirection.EditorToDisplay
                                       ? conversionArgs.Value
                                       : valueSourceCell.Value;


                // Text needs no lookup and is shown as is.
                if ( findValue is string ) {
                    conversionArgs.Handled = true;
                    conversionArgs.IsValid = true;
                    return findValue;
                }

                //If we get to here then we have one of the finding  situations:
                //1. The value is text[note we return out at the begining of this if]
                //2. The value was not found but is a valid combo value
                //3. \0 this is a search combo and the AllowEdits=false[note we return out at the begining of this if]
                //4. \2 The value is DBNull.Value, which will show up as '' in the cell, assumption is it is a new row' or 
                //5. \3 The value is 0. It is assumed is is new and need to show a blank. It is possible this is a valid combo, change to -1 'blank' if worry
                if ( findValue != null && !findValue.Equals(DBNull.Value) && !findValue.Equals(string.Empty) ) {
                    // Once the value is marked handled, a failed lookup falls through and returns
                    // the original value.
                    conversionArgs.Handled = true; ////one way or another we have to get out of here
                    conversionArgs.IsValid = true;

                    if ( GetConvertedValue( findValue ) is string text ) {
                        // Only string results are shown or translated; any other lookup result
                        // falls back to the raw value.
                        return _translate ? GlossaryTerms.Instance.Translate( text ) : text;
                    }
                }
            }

            return conversionArgs.Value;
        }
    }
}
