namespace TelveTro.Common.DataService.SharedEntities {


    /// <summary>
    ///     Base class for shared entities; business entities are created through <see cref="SharedEntityFactory" />.
    /// </summary>
    public abstract class EntityBase : CommonEntityBase {
        public override IEntity CreateBusinessEntity(string tableName) {
                // Every shared entity goes through the single factory instance.
                var cwtEntity = SharedEntityFactory.Instance.CreateBusinessEntity(tableName);
                return cwtEntity;
        }

        #region constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="EntityBase" /> class.
        /// </summary>
        protected EntityBase() {
        }
        #endregion

    }
}
