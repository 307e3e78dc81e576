/*
 * Holds metadata for a section and its fields, and each property can be assigned at most once: a
 * second assignment throws InvalidOperationException. Names must be non-empty. A Section must
 * receive NumFields before Fields, because the Fields setter reads NumFields to check the count.
 * Reading Name, IsDemographicData, NumFields or Fields throws until it is set, while the numeric
 * properties of Field read as 0 when unset.
 */
namespace TelveTro.Common.Datasharing.CisTool
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Describes one field; once each property has been assigned, none of them can be changed
    /// again.
    /// </summary>
    public class Field
    {
        #region Data members
        private string _name;
        /// <summary>
        /// Nullable backing fields let the setters tell "never assigned" apart from an assigned
        /// default such as false or 0.
        /// </summary>
        private bool? _isDemographicData;
        private short? _formNumber;
        private short? _referenceNumber;
        private short? _subScheduleDescriptionColumn;
        private short? _subScheduleAmountColumn;
        private short? _maxLength;
        #endregion

        #region Properties

        public string Name
        {
            get
            {
                if (string.IsNullOrEmpty(_name))
                {
                    throw new InvalidOperationException("Name must be set before it is accessed.");
                }
                return _name;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new InvalidOperationException("We don't support an empty or null Name.");
                }
                // Only null means unset here, because the check above keeps an empty string from
                // ever being stored.
                if (_name != null)
                {
                    throw new InvalidOperationException("Name has already been set once and cannot be changed.");
                }
                _name = value;
            }
        }

        public bool IsDemographicData
        {
            get
            {
                if (!_isDemographicData.HasValue)
                {
                    throw new InvalidOperationException("IsDemographicData must be set before it is accessed.");
                }
                return _isDemographicData.Value;
            }
            set
            {
                if (_isDemographicData.HasValue)
                {
                    throw new InvalidOperationException("IsDemographicData has already been set once and cannot be changed.");
                }
                _isDemographicData = value;
            }
        }

        public short FormNumber
        {
            // Unlike Name and IsDemographicData, an unset value reads as 0 instead of throwing, so
            // a caller cannot tell unset from an explicit 0; assigning 0 still locks the property.
            get { return _formNumber ?? 0; }
            set
            {
                if (_formNumber.HasValue)
                {
                    throw new InvalidOperationException("FormNumber has already been set once and cannot be changed.");
                }
                _formNumber = value;
            }
        }

        public short ReferenceNumber
        {
            get { return _referenceNumber ?? 0; }
            set
            {
                if (_referenceNumber.HasValue)
                {
                    throw new InvalidOperationException("ReferenceNumber has already been set once and cannot be changed.");
                }
                _referenceNumber = value;
            }
        }

        public short SubScheduleDescriptionColumn
        {
            get { return _subScheduleDescriptionColumn ?? 0; }
            set
            {
                if (_subScheduleDescriptionColumn.HasValue)
                {
                    throw new InvalidOperationException("SubScheduleDescriptionColumn has already been set once and cannot be changed.");
                }
                _subScheduleDescriptionColumn = value;
            }
        }

        public short SubScheduleAmountColumn
        {
            get { return _subScheduleAmountColumn ?? 0; }
            set
            {
                if (_subScheduleAmountColumn.HasValue)
                {
                    throw new InvalidOperationException("SubScheduleAmountColumn has already been set once and cannot be changed.");
                }
                _subScheduleAmountColumn = value;
            }
        }

        public short MaxLength
        {
            get { return _maxLength ?? 0; }
            set
            {
                if (_maxLength.HasValue)
                {
                    throw new InvalidOperationException("MaxLength has already been set once and cannot be changed.");
                }
                _maxLength = value;
            }
        }
        #endregion

        public override string ToString()
        {
            // Goes through the Name getter, so this throws InvalidOperationException when no Name
            // has been assigned.
            return Name;
        }
    }

    /// <summary>
    /// Groups a named set of Field definitions whose count is fixed up front by NumFields.
    /// </summary>
    public class Section
    {
        #region Data members

        private string _name;
        private short? _numFields;
        /// <summary>
        /// Stored as the given reference, so a lazily evaluated sequence is enumerated once by the
        /// count check and again by each later reader.
        /// </summary>
        private IEnumerable<Field> _fields;
        #endregion

        #region Properties

        public string Name
        {
            get
            {
                if (string.IsNullOrEmpty(_name))
                {
                    throw new InvalidOperationException("Name must be set before it is accessed.");
                }
                return _name;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new InvalidOperationException("We don't support an empty or null Name.");
                }
                if (_name != null)
                {
                    throw new InvalidOperationException("Name has already been set once and cannot be changed.");
                }
                _name = value;
            }
        }

        /// <summary>
        /// There is no range check, so a negative value can be stored, but no sequence's Count()
        /// will equal it and Fields can then never be set.
        /// </summary>
        public short NumFields
        {
            get
            {
                if (!_numFields.HasValue)
                {
                    throw new InvalidOperationException("NumFields must be set before it is accessed.");
                }
                return _numFields.Value;
            }
            set
            {
                if (_numFields.HasValue)
                {
                    throw new InvalidOperationException("NumFields has already been set once and cannot be changed.");
                }
                _numFields = value;
            }
        }

        public IEnumerable<Field> Fields
        {
            get
            {
                if (_fields == null)
                {
                    throw new InvalidOperationException("Fields must be set before it is accessed.");
                }

                return _fields;
            }
            set
            {
                // The already-set check runs before the count check, so a second assignment fails
                // even when its count is correct.
                if (_fields != null)
                {
                    throw new InvalidOperationException("Fields has already been set once and cannot be changed.");
                }

                // Reading NumFields here throws if it is still unset, so NumFields must be
                // assigned first. Count() enumerates the whole sequence: for example, NumFields =
                // 3 with a two-item list throws and leaves Fields unset, so a corrected list can
                // still be assigned. A null value fails inside Count() with ArgumentNullException.
                if (NumFields != value.Count())
                {
                    throw new InvalidOperationException("Fields must match our 'NumFields' property.");
                }

                this._fields = value;
            }
        }
        #endregion
    }
}
