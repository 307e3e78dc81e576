namespace TelveTro.Common.DataService
{
    using System.Collections.Generic;

    using JetBrains.Annotations;

    /// <summary>
    /// Information about an error supplied by the database.
    /// </summary>
    public class DataConstraintSource
    {
        private readonly string? _messageOverride;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataConstraintSource"/> class.
        /// </summary>
        public DataConstraintSource(IEntity entity, IDictionary<FieldReference, object> selectionValues)
            : this(entity, selectionValues, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataConstraintSource"/> class.
        /// </summary>
        public DataConstraintSource(IEntity entity, IDictionary<FieldReference, object> selectionValues, [CanBeNull] string? messageOverride)
        {
            Entity = entity;
            SelectionValues = selectionValues;

            // A null or empty override is stored as null, so MessageOverride is never an empty
            // string.
            if (!string.IsNullOrEmpty(messageOverride))
            {
                _messageOverride = messageOverride;
            }
        }

        /// <summary>
        /// Gets the entity that caused the error.
        /// </summary>
        public IEntity Entity
        {
            get;
            private set;
        }


        /// <summary>
        /// Gets the selection values.
        /// </summary>
        public IDictionary<FieldReference, object> SelectionValues
        {
            get;
            private set;
        }


        /// <summary>
        /// Gets the override message to attach to the exception.
        /// </summary>
        [CanBeNull]
        public string? MessageOverride
        {
            get { return _messageOverride; }
        }
    }
}
