/*
 * Holds one filter condition on a field: name, operator and value, plus flags for how the value is
 * treated (quoted, null check, needs evaluation, parameter), a coalesce value and a required
 * option. AdditionalFilter can chain one more condition, joined as AdditionalFilterUseOr says, so
 * filters form a singly linked chain. The copy constructor and IsEqual both walk that chain
 * recursively. Every field is an XML attribute or element whose DefaultValue matches what the
 * constructors set.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using TelveTro.Common;

namespace TelveTro.PracticeSchema.Reports.Variables.Data
{
    public class SourceDataFilter
    {
        private string _fieldName;
        private string _fieldValue;
        private string _comparisonOperator;
        private bool _shouldQuoteValue;
        private bool _isCheckForNull;
        private bool _needsEvaluation;
        private bool _isParameter;
        private string _coalesceValue;
        private string _requiredOption;
        private bool _additionalFilterUseOr;
        /// <summary>
        /// Next condition in the chain; null ends it.
        /// </summary>
        private SourceDataFilter _additionalFilter;

        /// <summary>
        /// Used by XmlSerializer, which needs a public parameterless constructor. The operator and
        /// the two optional strings start at their DefaultValue values, and FieldName and
        /// FieldValue stay null.
        /// </summary>
        public SourceDataFilter()
        {
            _comparisonOperator = "=";
            _coalesceValue = string.Empty;
            _requiredOption = string.Empty;
        }

        /// <summary>
        /// All flags start false and there is no chained filter.
        /// </summary>
        public SourceDataFilter(string fieldName, string comparisonOperator, string fieldValue)
        {
            _fieldName = fieldName;
            _fieldValue = fieldValue;
            _comparisonOperator = comparisonOperator;
            _coalesceValue = string.Empty;
            _requiredOption = string.Empty;
        }

        // Copy constructor
        public SourceDataFilter(SourceDataFilter copy)
        {
            _fieldName = copy._fieldName;
            _fieldValue = copy._fieldValue;
            _comparisonOperator = copy._comparisonOperator;
            _shouldQuoteValue = copy._shouldQuoteValue;
            _isCheckForNull = copy._isCheckForNull;
            _needsEvaluation = copy._needsEvaluation;
            _isParameter = copy._isParameter;
            _coalesceValue = copy._coalesceValue;
            _requiredOption = copy._requiredOption;
            _additionalFilterUseOr = copy._additionalFilterUseOr;
            // The chain is copied recursively, so changing the copy's chained filter leaves the
            // source unchanged. Strings are immutable, so sharing them is harmless.
            _additionalFilter = copy._additionalFilter == null
                ? null
                : new SourceDataFilter(copy._additionalFilter);
        }

        [XmlAttribute]
        public string FieldName
        {
            get => _fieldName;
            set => _fieldName = value;
        }

        [XmlAttribute]
        public string FieldValue
        {
            get => _fieldValue;
            set => _fieldValue = value;
        }

        [XmlAttribute]
        [DefaultValue("=")]
        public string ComparisonOperator
        {
            get => _comparisonOperator;
            set => _comparisonOperator = value;
        }

        [XmlAttribute]
        [DefaultValue(false)]
        public bool ShouldQuoteValue
        {
            get => _shouldQuoteValue;
            set => _shouldQuoteValue = value;
        }

        [XmlAttribute]
        [DefaultValue(false)]
        public bool IsCheckForNull
        {
            get => _isCheckForNull;
            set => _isCheckForNull = value;
        }

        [XmlAttribute]
        [DefaultValue(false)]
        public bool NeedsEvaluation
        {
            get => _needsEvaluation;
            set => _needsEvaluation = value;
        }

        [XmlAttribute]
        [DefaultValue(false)]
        public bool IsParameter
        {
            get => _isParameter;
            set => _isParameter = value;
        }

        [XmlAttribute]
        [DefaultValue("")]
        public string CoalesceValue
        {
            get => _coalesceValue;
            set => _coalesceValue = value;
        }

        [XmlAttribute]
        [DefaultValue("")]
        public string RequiredOption
        {
            get => _requiredOption;
            set => _requiredOption = value;
        }

        [XmlAttribute]
        [DefaultValue(false)]
        public bool AdditionalFilterUseOr
        {
            get => _additionalFilterUseOr;
            set => _additionalFilterUseOr = value;
        }

        [XmlElement]
        public SourceDataFilter AdditionalFilter
        {
            get => _additionalFilter;
            set => _additionalFilter = value;
        }

        [XmlIgnore]
        public bool FieldValueIsDataColumnExpression => FieldValueIsTagged("@@");

        [XmlIgnore]
        public string FieldValueForDataColumnExpression => FieldValueWithoutTag("@@");


        /// <summary>
        /// Compares every field by value, with ordinal string equality. A null argument gives
        /// false. Chains are compared link by link: if only this filter has a chained filter, the
        /// recursive call gets null and returns false.
        /// </summary>
        public bool IsEqual(SourceDataFilter compare)
        {
            return
                compare != null && _fieldName == compare._fieldName &&
                _fieldValue == compare._fieldValue &&
                _comparisonOperator == compare._comparisonOperator &&
                _shouldQuoteValue == compare._shouldQuoteValue &&
                _isCheckForNull == compare._isCheckForNull &&
                _needsEvaluation == compare._needsEvaluation &&
                _isParameter == compare._isParameter &&
                _coalesceValue == compare._coalesceValue &&
                _requiredOption == compare._requiredOption &&
                _additionalFilterUseOr == compare._additionalFilterUseOr &&
                ((_additionalFilter == null && compare._additionalFilter == null)
                || (_additionalFilter != null && _additionalFilter.IsEqual(compare._additionalFilter)));
        }

        private bool FieldValueIsTagged(string tag)
        {
            return StringOrdinal.StartsWith(_fieldValue, tag) && StringOrdinal.EndsWith(_fieldValue, tag);
        }

        private string FieldValueWithoutTag(string tag)
        {
            return _fieldValue.Replace(tag, string.Empty);
        }
    }
}
