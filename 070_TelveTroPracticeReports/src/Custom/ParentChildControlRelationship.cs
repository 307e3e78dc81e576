/*
 * Pairs a parent TextBox with a child TextBox. Both are fixed in the constructor and exposed
 * read-only, with no null checks.
 */
using DataDynamics.ActiveReports;

namespace TelveTro.Practice.Reports.Custom
{
    /// <summary>
    /// Defines a relationship between a parent and a child <see cref="TextBox"/>.
    /// </summary>
    internal class ParentChildControlRelationship
    {
        #region Fields (2)

        private readonly TextBox _parent;

        private readonly TextBox _child;

        #endregion Fields

        #region Constructors (1)

        internal ParentChildControlRelationship(TextBox parent, TextBox child)
        {
            _parent = parent;
            _child = child;
        }

        #endregion Constructors

        #region Properties (2)

        internal TextBox Parent
        {
            get { return _parent; }
        }

        internal TextBox Child
        {
            get { return _child; }
        }

        #endregion Properties
    }

}
