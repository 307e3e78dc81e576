using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Binding names of the staff table and its child tables in a <see cref="TelveTro.Practice.Core.Facade.StaffSetupFacade"/>.
    /// </summary>
    internal static class StaffModelInfoFieldnames
    {
        public const string TableName = StaffEntity._TableName;
        public const string PrimaryKey = StaffEntity.StaffKey;

        /// <summary>{0} table, {1} field.</summary>
        public const string FieldnameFormatter = "{0}.{1}";
        /// <summary>{0} table, {1} relation to the child table.</summary>
        public const string ChildRelationFormatter = "{0}.{1}";
        /// <summary>{0} table, {1} relation to the child table, {2} field of the child table.</summary>
        public const string GrandChildFieldnameFormatter = "{0}.{1}.{2}";
        /// <summary>{0} table, {1} relation to the child table, {2} relation to the grandchild table.</summary>
        public const string GrandChildRelationFormatter = "{0}.{1}.{2}";
    }
}
