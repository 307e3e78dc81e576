namespace TelveTro.Common.Reports.Formulas
{
    using System;
    using System.Collections;
    using System.Reflection;
    using TelveTro.Common;
    using TelveTro.Common.Reflection;

    /// <summary>
    /// This class defines an operator in a formula.
    /// </summary>
    [Operator("^", OperatorType.Arithmetic, 5)]
    [Operator("*", OperatorType.Arithmetic, 10)]
    [Operator("/", OperatorType.Arithmetic, 10)]
    [Operator("+", OperatorType.Arithmetic, 20)]
    [Operator("-", OperatorType.Arithmetic, 20)]
    [Operator("=", OperatorType.Comparison, 30)]
    [Operator("<>", OperatorType.Comparison, 30)]
    [Operator("<", OperatorType.Comparison, 30)]
    [Operator(">", OperatorType.Comparison, 30)]
    [Operator(">=", OperatorType.Comparison, 30)]
    [Operator("<=", OperatorType.Comparison, 30)]
    [Operator("AND", " AND ", OperatorType.Logic, 40)]
    [Operator("OR", " OR ", OperatorType.Logic, 40)]
    public class Operator : FormulaItemBase
    {
        #region Class variables
        /// <summary>
        /// Keyed by the exact OperatorString, so lookups are case-sensitive: "and" finds nothing
        /// while "AND" does.
        /// </summary>
        private static readonly Hashtable allOperatorsHashtable;
        private static ArrayList operatorGroups;
        #endregion

        #region Properties

        /// <summary>
        /// This array contains all available operators.
        /// </summary>
        public static Operator[] AllOperators { get; private set; }

        /// <summary>
        /// Gets a collection of all the operator groups, where each of the Operators in the group all have the same 
        /// order of operations index.  The groups are returned in order from lowest order of operations index to 
        /// highest order of operations index.
        /// </summary>
        public static ArrayList OperatorGroups
        {
            get
            {
                // Built lazily once and then shared; the returned ArrayList is the cached
                // instance, so any caller that changes it changes it for every later caller.
                if (operatorGroups == null)
                {
                    operatorGroups = new ArrayList();
                    var ops = new ArrayList(AllOperators);
                    // -1 stands for "no minimum found yet". This is only sound because
                    // OperatorAttribute rejects negative indexes.
                    var lastOOOIndex = -1;
                    while (ops.Count > 0)
                    {
                        var currentGroup = new ArrayList();
                        // First pass: find the smallest order-of-operations index among the
                        // operators still ungrouped.
                        foreach (Operator op in ops)
                        {
                            if (lastOOOIndex == -1 || op.OrderOfOperationsIndex < lastOOOIndex)
                            {
                                lastOOOIndex = op.OrderOfOperationsIndex;
                            }
                        }
                        // Iterating backwards lets RemoveAt run without skipping entries. As a
                        // result, each group holds its operators in reverse of their order in ops.
                        for (var i = ops.Count-1; i >= 0; i--)
                        {
                            var op = (Operator)ops[i];
                            if (op.OrderOfOperationsIndex == lastOOOIndex)
                            {
                                currentGroup.Add(op);
                                ops.RemoveAt(i);
                            }
                        }
                        // With the declared indexes this yields five groups: {^}, {* /}, {+ -},
                        // the six comparisons, then {AND OR}.
                        operatorGroups.Add(currentGroup);
                        lastOOOIndex = -1;
                    }
                }

                return operatorGroups;
            }
        }

        /// <summary>
        /// Gets the string representation of the operator.  This is exactly the string as used in formulas - for example,
        /// "+" or "AND".
        /// </summary>
        public string OperatorString { get; private set; }

        /// <summary>
        /// Gets the OperatorString in upper case format.
        /// </summary>
        public string OperatorStringUpper { get; private set; }

        /// <summary>
        /// Gets the OperatorType of the operator.  This determines what kinds of parameters the operator works with.
        /// </summary>
        public OperatorType OperatorType { get; private set; }

        /// <summary>
        /// Gets the order of operations index of the operator.   When an operator with a high order of operations index
        /// is evaluated, it must be evaluated after any operators with a lower order of operations index.
        /// For example, multiplication of numbers would have a lower order of operations index than addition
        /// of numbers.
        /// </summary>
        public int OrderOfOperationsIndex { get; private set; }

        private readonly string _stringRepresentation;
        public override string StringRepresentation
        {
            get { return _stringRepresentation; }
        }

        #endregion

        #region Static constructor
        /// <summary>
        /// Operators come only from the attributes on this class, so adding an Operator attribute
        /// is the whole registration. The order of attributes returned by reflection is not
        /// guaranteed, so AllOperators has no fixed order.
        /// </summary>
        static Operator()
        {
            allOperatorsHashtable = new Hashtable();
            var allOperatorsList = new ArrayList();
            var attributes = typeof(Operator).GetCustomAttributes(typeof(OperatorAttribute), true);
            foreach (OperatorAttribute attr in attributes)
            {
                var op = new Operator(attr);
                // A repeated OperatorString replaces the hashtable entry, while the list keeps
                // both instances.
                allOperatorsHashtable[attr.OperatorString] = op;
                allOperatorsList.Add(op);
            }
            AllOperators = (Operator[])allOperatorsList.ToArray(typeof(Operator));
        }
        #endregion

        #region Constructor
        /// <summary>
        /// The constructor is not public - you cannot create a new Operator.  This is because 
        /// each Operator can only be defined once in the system.  It is created automatically 
        /// through the static constructor.
        /// </summary>
        private Operator(OperatorAttribute oa)
        {
            this.OperatorString = oa.OperatorString;
            this.OperatorStringUpper = oa.OperatorString.ToUpperInvariant();
            this._stringRepresentation = oa.StringRepresentation;
            this.OperatorType = oa.OperatorType;
            this.OrderOfOperationsIndex = oa.OrderOfOperationsIndex;
        }
        #endregion

        /// <summary>
        /// Converts a received operator string to the appropriate Operator object.
        /// If the received string is not an operator or is in the incorrect format, null is returned.
        /// </summary>
        public static Operator GetOperator(string operatorString)
        {
            // Returns null for unknown strings, for null-free mismatches in case, and for padded
            // text such as " AND ".
            return allOperatorsHashtable[operatorString] as Operator;
        }

        /// <summary>
        /// Operators carry no data-dependent value, so nothing can ever make them need
        /// recalculation.
        /// </summary>
        public override bool ShouldRecalculate(RecalculationReasonBase reason)
        {
            return false;
        }
    }

    /// <summary>
    /// AllowMultiple is needed because a single class declares every operator through repeated
    /// attributes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple=true)]
    internal sealed class OperatorAttribute : Attribute 
    {
        #region Properties

        /// <summary>
        /// Gets a string that represents the operator, without any spaces around it. 
        /// </summary>
        internal string OperatorString { get; private set; }

        /// <summary>
        /// Gets the string representation of the operator string, usually with spaces around it. 
        /// </summary>
        public string StringRepresentation { get; private set; }

        /// <summary>
        /// Gets the OperatorType of the operator.
        /// </summary>
        public OperatorType OperatorType { get; private set; }

        /// <summary>
        /// Gets the order of operations index of the operator.   When an operator with a high order of operations index
        /// is evaluated, it must be evaluated after any operators with a lower order of operations index.
        /// For example, multiplication of numbers would have a lower order of operations index than addition
        /// of numbers.
        /// </summary>
        public int OrderOfOperationsIndex { get; private set; }

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes the attribute with a string that represents the operator, without 
        /// any spaces around it.
        /// </summary>
        internal OperatorAttribute(string operatorString, OperatorType operatorType, int orderOfOperationsIndex)
            : this(operatorString, operatorString, operatorType, orderOfOperationsIndex)
        {
        }

        /// <summary>
        /// Initializes the attribute with a string that represents the operator, with a display version
        /// string.
        /// </summary>
        internal OperatorAttribute(string operatorString, string stringRepresentation, OperatorType operatorType, int orderOfOperationsIndex)
        {
            // A negative index would collide with the -1 sentinel used when grouping by
            // precedence.
            if (orderOfOperationsIndex < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(orderOfOperationsIndex));
            }

            // Only the bare operator string is validated; the display string, such as " AND ", is
            // stored without checks.
            FormulaErrorAttribute.ValidateStringRepresentation(operatorString, nameof(operatorString));

            this.OperatorString = operatorString;
            this.StringRepresentation = stringRepresentation;
            this.OperatorType = operatorType;
            this.OrderOfOperationsIndex = orderOfOperationsIndex;
        }
        #endregion
    }
}
