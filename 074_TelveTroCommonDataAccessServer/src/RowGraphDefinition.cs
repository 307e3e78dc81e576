/*
 * Describes a tree of tables reached from an input table by following foreign key constraints in
 * either direction, along with constraints marked as ignored and references to other named
 * definitions. Read parses one list from text and matches it against the static patterns. It
 * checks table and constraint names against ISchemaMetadata and definition names against a lookup,
 * and collects problems as errors rather than stopping at the first. Write prints a definition
 * back with the same keywords through a dispatch table of printers. AllErrors gathers errors
 * recursively, and GetReferencedTableNames walks the tree and any applied definitions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

using JetBrains.Annotations;

using TelveTro.Common.Collections;
using TelveTro.Common.DataAccess.Server.ExpressionPatterns;
using TelveTro.Common.PrettyPrinting;

namespace TelveTro.Common.DataAccess.Server
{
	public class RowGraphDefinition
	{
		/// <summary>
		/// The interned symbols are the keywords of the list syntax that Read accepts and Write
		/// emits, so parsing and printing depend on these spellings agreeing.
		/// </summary>
		private static readonly Symbol _tableMarker = Symbol.Intern("table");
		private static readonly Symbol _ignoreMarker = Symbol.Intern("ignore");
		private static readonly Symbol _followMarker = Symbol.Intern("follow");
		private static readonly Symbol _applyMarker = Symbol.Intern("apply");
		private static readonly Symbol _foreignKeyMarker = Symbol.Intern("foreign-key");
		private static readonly Symbol _reversedForeignKeyMarker = Symbol.Intern("reversed-foreign-key");

		/// <summary>
		/// Pattern variables capture parts of a matched list; each is read back with Get on the
		/// match result of one of the patterns below.
		/// </summary>
		private static readonly Variable<Symbol> _tableName = new Variable<Symbol>("tableName");
		private static readonly Variable<Symbol> _foreignKeyType = new Variable<Symbol>("foreignKeyType");
		private static readonly Variable<Symbol> _constraintName = new Variable<Symbol>("constraintName");
		private static readonly Variable<IEnumerable<SingleList>> _transitionList = new Variable<IEnumerable<SingleList>>("transitionList");
		private static readonly Variable<SingleList> _tableNode = new Variable<SingleList>("tableNode");
		private static readonly Variable<IEnumerable<string>> _comment = new Variable<IEnumerable<string>>("comment");
		private static readonly Variable<SingleList> _foreignKeySpecification = new Variable<SingleList>("foreignKeySpecification");
		private static readonly Variable<Symbol> _definitionName = new Variable<Symbol>("definitionName");

		/// <summary>
		/// Matches a list headed by the table keyword, then a table name symbol, then any number of
		/// entry lists collected into _transitionList, for example (table Orders (follow ...)
		/// (ignore ...)).
		/// </summary>
		private static readonly ObjectPattern _tableNodePattern = DataMatcher.Enumerable(
			DataMatcher.Constant(_tableMarker),
			_tableName,
			_transitionList.Many());

		/// <summary>
		/// Matches exactly two elements, a direction keyword and a constraint name; which keyword
		/// it is gets checked only after matching.
		/// </summary>
		private static readonly ObjectPattern _foreignKeySpecificationPattern = DataMatcher.Enumerable(
			_foreignKeyType,
			_constraintName);

		/// <summary>
		/// Matches (follow SPEC [comment] TABLE-NODE); the optional comment sits between the
		/// specification and the nested table node, which is parsed recursively.
		/// </summary>
		private static readonly ObjectPattern _followPattern = DataMatcher.Enumerable(
			DataMatcher.Constant(_followMarker),
			_foreignKeySpecification,
			_comment.OneOrNone(),
			_tableNode);

		/// <summary>
		/// Same shape as the follow pattern but without a nested table node, so an ignored
		/// constraint leads nowhere.
		/// </summary>
		private static readonly ObjectPattern _ignorePattern = DataMatcher.Enumerable(
			DataMatcher.Constant(_ignoreMarker),
			_foreignKeySpecification,
			_comment.OneOrNone());

		/// <summary>
		/// Matches (apply NAME), naming another definition to reuse at this node.
		/// </summary>
		private static readonly ObjectPattern _applyPattern = DataMatcher.Enumerable(
			DataMatcher.Constant(_applyMarker),
			_definitionName);

		public enum LoadOptions
		{
			AllColumns,
			KeysOnly,
			WritableColumnsOnly
		}

		/// <summary>
		/// One edge from a table node to a nested definition along a foreign key constraint; the
		/// direction decides which side of the constraint is the source.
		/// </summary>
		[DebuggerDisplay("ForeignKeyTransition: {ForeignKeyConstraintName}->{DestinationTableName}")]
		public class ForeignKeyTransition
		{
			/// <summary>
			/// Source and destination are the two ends of the constraint, swapped by direction: for
			/// ForeignKeyTableName A and KeyTableName B, FromReferencingTable gives source A and
			/// destination B, while ToReferencingTable gives source B and destination A. A null
			/// comment is stored as an empty string.
			/// </summary>
			public ForeignKeyTransition([NotNull] ForeignKeyConstraint constraint, ForeignKeyConstraintDirection direction, RowGraphDefinition outputDefinition, [CanBeNull] string comment = null)
			{
				SourceTableName = direction == ForeignKeyConstraintDirection.FromReferencingTable ? constraint.ForeignKeyTableName : constraint.KeyTableName;
				Errors = Enumerable.Empty<string>();
				Constraint = constraint;
				Direction = direction;
				OutputDefinition = outputDefinition;
				Comment = comment ?? string.Empty;
				DestinationTableName = Direction == ForeignKeyConstraintDirection.FromReferencingTable ? Constraint.KeyTableName : Constraint.ForeignKeyTableName;
			}

			public RowGraphDefinition OutputDefinition
			{
				get;
				private set;
			}

			public ForeignKeyConstraint Constraint
			{
				get;
				private set;
			}

			public string ForeignKeyConstraintName => Constraint.Name;

			public ForeignKeyConstraintDirection Direction
			{
				get;
				private set;
			}

			public string DestinationTableName
			{
				get;
				private set;
			}

			public string Comment
			{
				get;
				private set;
			}

			/// <summary>
			/// Uses the same direction rule as SourceTableName, so these are the columns on the
			/// source side of the constraint.
			/// </summary>
			public IEnumerable<string> SourceColumnNames => Direction == ForeignKeyConstraintDirection.FromReferencingTable ? Constraint.ForeignKeyColumnNames : Constraint.KeyColumnNames;

			/// <summary>
			/// Errors of this edge followed by every error found anywhere beneath its output
			/// definition.
			/// </summary>
			public IEnumerable<string> AllErrors => Errors.Concat(OutputDefinition.AllErrors);
			public string SourceTableName { get; private set; }
			/// <summary>
			/// Settable so the reader can attach errors after construction.
			/// </summary>
			public IEnumerable<string> Errors { get; set; }
		}

		/// <summary>
		/// Refers to another definition by name only; the name is resolved through the lookup
		/// passed to Read or GetReferencedTableNames.
		/// </summary>
		public class RowGraphDefinitionApplication
		{
			public RowGraphDefinitionApplication(string definitionName)
			{
				DefinitionName = definitionName;
				Errors = Enumerable.Empty<string>();
			}

			public string DefinitionName
			{
				get;
				private set;
			}

			public IEnumerable<string> Errors
			{
				get;
				set;
			}
		}

		/// <summary>
		/// A constraint deliberately left unfollowed; only its name, direction and comment are
		/// kept, and its tables are not checked against the input table.
		/// </summary>
		[DebuggerDisplay("IgnoredForeignKeyTransition: {ForeignKeyConstraintName}")]
		public class IgnoredForeignKeyTransition
		{
			public IgnoredForeignKeyTransition(string constraintName, ForeignKeyConstraintDirection direction, string comment = null)
			{
				ForeignKeyConstraintName = constraintName;
				Direction = direction;
				Comment = comment ?? string.Empty;
			}

			public string ForeignKeyConstraintName
			{
				get;
				private set;
			}

			public ForeignKeyConstraintDirection Direction
			{
				get;
				set;
			}

			public string Comment
			{
				get;
				set;
			}
		}

		/// <summary>
		/// Definition is null when the top-level table node itself could not be built, and Errors
		/// then holds only the structural errors.
		/// </summary>
		public class DefinitionReaderException : Exception
		{
			[CanBeNull]
			public RowGraphDefinition Definition
			{
				get;
				set;
			}

			public IEnumerable<string> Errors
			{
				get;
				set;
			}

			/// <summary>
			/// Appends a newline after each error, so errors "a" and "b" give "a\nb\n", and no
			/// errors give an empty string.
			/// </summary>
			public override string Message => Errors.Aggregate("", (s, e) => s + e + "\n");

			public DefinitionReaderException(RowGraphDefinition definition, IEnumerable<string> errors)
			: base()
			{
				Definition = definition;
				// ToArray evaluates a lazily built error sequence once, when the exception is
				// created.
				Errors = errors.ToArray();
			}
		}

		#region constructor
		/// <summary>
		/// Turns the sequences into arrays, treating null transitions as empty, then requires every
		/// transition to start at the input table. Otherwise it throws ArgumentOutOfRangeException
		/// listing each offending constraint on its own line, prefixed ―► for FromReferencingTable
		/// and ◄― otherwise.
		/// </summary>
		public RowGraphDefinition(string inputTableName, IEnumerable<ForeignKeyTransition> transitions, IEnumerable<IgnoredForeignKeyTransition> ignoredConstraints, IEnumerable<RowGraphDefinitionApplication> subGraphApplications, string comment = null)
		{
			InputTableName = inputTableName;
			Comment = comment;
			Transitions = (transitions ?? Enumerable.Empty<ForeignKeyTransition>()).ToArray();
			IgnoredForeignKeyConstraints = ignoredConstraints.ToArray();
			SubGraphApplications = subGraphApplications.ToArray();
			// Starts empty; the reader replaces it only when parsing this node produced errors.
			Errors = Enumerable.Empty<string>();
			ForeignKeyTransition[] badTransitions = Transitions.Where(t => t.SourceTableName != InputTableName).ToArray();

			if (badTransitions.Any())
			{
				throw new ArgumentOutOfRangeException("transitions", StringFormatter.Format("The following foreign key transitions cannot be followed from rows of {0}:{1}", InputTableName, badTransitions.Select(t => (t.Direction == ForeignKeyConstraintDirection.FromReferencingTable ? "―►" : "◄―") + t.ForeignKeyConstraintName).Aggregate("", (a, b) => a + "\n" + b)));
			}
		}
		#endregion constructor
		public string InputTableName
		{
			get;
			private set;
		}

		public IEnumerable<ForeignKeyTransition> Transitions
		{
			get;
			private set;
		}

		public IEnumerable<IgnoredForeignKeyTransition> IgnoredForeignKeyConstraints
		{
			get;
			private set;
		}

		public IEnumerable<RowGraphDefinitionApplication> SubGraphApplications
		{
			get;
			private set;
		}

		public string Comment
		{
			get;
			private set;
		}

		public IEnumerable<string> Errors
		{
			get;
			set;
		}

		/// <summary>
		/// Errors of this node, then each transition's AllErrors (which recurses into nested
		/// definitions), then each application's own errors; applied definitions themselves are not
		/// searched.
		/// </summary>
		public IEnumerable<string> AllErrors => Errors
				.Concat(Transitions.SelectMany(e => e.AllErrors))
				.Concat(SubGraphApplications.SelectMany(e => e.Errors));

		/// <summary>
		/// Yields each reachable table name once under ordinal comparison; lookup must map an
		/// application's name to its definition.
		/// </summary>
		public IEnumerable<string> GetReferencedTableNames(Func<string, RowGraphDefinition> lookup)
		{
			return GetReferencedTableNames(this, lookup, new HashSet<RowGraphDefinition>()).Distinct(StringComparer.Ordinal);
		}

		/// <summary>
		/// Lazy depth-first walk yielding the node's input table, then tables under each transition
		/// in order, then tables of each applied definition. The seen set lets a definition be
		/// visited only once, so cycles through applications terminate.
		/// </summary>
		private static IEnumerable<string> GetReferencedTableNames(RowGraphDefinition definition, Func<string, RowGraphDefinition> lookup, HashSet<RowGraphDefinition> seen)
		{
			// Add returns false for an already visited definition, compared by reference since the
			// class defines no equality of its own.
			if (!seen.Add(definition))
			{
				yield break;
			}

			yield return definition.InputTableName;

			foreach (ForeignKeyTransition outputTransition in definition.Transitions)
			{
				foreach (string connectedTableName in GetReferencedTableNames(outputTransition.OutputDefinition, lookup, seen))
				{
					yield return connectedTableName;
				}
			}

			foreach (RowGraphDefinitionApplication application in definition.SubGraphApplications)
			{
				foreach (string tableName in GetReferencedTableNames(lookup(application.DefinitionName), lookup, seen))
				{
					yield return tableName;
				}
			}
		}

		/// <summary>
		/// Writes a header comment line, then the definition as a pretty-printed list, then a final
		/// newline.
		/// </summary>
		public static void Write(RowGraphDefinition tableNode, TextWriter output)
		{
			output.WriteLine("; Serialized RowGraphDefinition");
			using (PrettyTextWriter writer = PrettyPrinter.LogicalBlock(output))
			{
				writer.WriteObject(tableNode, pretty: true, dispatchTable: PrintTable);
			}

			output.WriteLine();
		}

		private static PrintDispatchTable _printTable;

		/// <summary>
		/// Built on first access and cached; it routes each of the four types to its printer so
		/// nested entries print through WriteObject and LinearSequence.
		/// </summary>
		private static PrintDispatchTable PrintTable
		{
			get
			{
				if (_printTable == null)
				{
					PrintDispatchTable table = new PrintDispatchTable();
					table.AddWriter<RowGraphDefinition>(PrintRowGraphDefinition);
					table.AddWriter<RowGraphDefinitionApplication>(PrintRowGraphDefinitionApplication);
					table.AddWriter<ForeignKeyTransition>(PrintRowGraphDefinitionTransition);
					table.AddWriter<IgnoredForeignKeyTransition>(PrintRowGraphDefinitionIgnoredTransition);
					_printTable = table;
				}

				return _printTable;
			}
		}

		/// <summary>
		/// Prints (table NAME ...) with applications first, then followed transitions, then ignored
		/// ones; Read sorts entries into these three groups whatever their order, so the order of
		/// printed groups does not change meaning.
		/// </summary>
		private static void PrintRowGraphDefinition(RowGraphDefinition value, PrettyTextWriter writer)
		{
			using (PrettyTextWriter list = writer.LogicalBlock(prefix: "(", suffix: ")"))
			{
				writer.WriteObject(_tableMarker);
				writer.Write(' ');
				writer.WriteObject(Symbol.Intern(value.InputTableName));
				IEnumerable<object> allTransitions = value.SubGraphApplications.Cast<object>().Concat(value.Transitions).Concat(value.IgnoredForeignKeyConstraints);
				PrettyPrinter.LinearSequence(writer, allTransitions, withParentheses: false, separator: " ");
			}
		}

		private static void PrintRowGraphDefinitionApplication(RowGraphDefinitionApplication value, PrettyTextWriter writer)
		{
			using (PrettyTextWriter list = writer.LogicalBlock(prefix: "(", suffix: ")"))
			{
				writer.WriteObject(_applyMarker);
				writer.Write(' ');
				writer.WriteObject(Symbol.Intern(value.DefinitionName));
			}
		}

		private static void PrintRowGraphDefinitionTransition(ForeignKeyTransition value, PrettyTextWriter writer)
		{
			using (PrettyTextWriter list = writer.LogicalBlock(prefix: "(", suffix: ")"))
			{
				writer.WriteObject(_followMarker);
				writer.Write(' ');
				// Aligns continuation lines with the current column, so a nested table node moved
				// to a new line lines up after "(follow ".
				writer.Indent(IndentationKind.Current);
				PrintForeignKeyReference(value.ForeignKeyConstraintName, value.Direction, writer);
				PrintOptionalComment(value.Comment, writer);
				writer.Write(' ');
				// A linear newline before the nested table node gives the printer a place to break
				// when the transition does not fit on one line.
				writer.WriteNewline(NewlineKind.Linear);
				PrintRowGraphDefinition(value.OutputDefinition, writer);
			}
		}

		private static void PrintRowGraphDefinitionIgnoredTransition(IgnoredForeignKeyTransition value, PrettyTextWriter writer)
		{
			using (PrettyTextWriter list = writer.LogicalBlock(prefix: "(", suffix: ")"))
			{
				writer.WriteObject(_ignoreMarker);
				writer.Write(' ');

				PrintForeignKeyReference(value.ForeignKeyConstraintName, value.Direction, writer);
				PrintOptionalComment(value.Comment, writer);
			}
		}

		/// <summary>
		/// Null or empty comments are left out, matching the optional comment slot in the follow
		/// and ignore patterns; Read turns a missing comment back into an empty string.
		/// </summary>
		private static void PrintOptionalComment(string comment, PrettyTextWriter writer)
		{
			if (string.IsNullOrEmpty(comment))
			{
				return;
			}

			writer.Write(' ');
			writer.WriteNewline(NewlineKind.Linear);
			writer.WriteObject(comment, pretty: true);
		}

		/// <summary>
		/// Prints the two-element form that _foreignKeySpecificationPattern matches.
		/// </summary>
		private static void PrintForeignKeyReference(string constraintName, ForeignKeyConstraintDirection direction, PrettyTextWriter writer)
		{
			using (PrettyTextWriter fkList = writer.LogicalBlock(prefix: "(", suffix: ")"))
			{
				writer.WriteObject(direction == ForeignKeyConstraintDirection.FromReferencingTable ? _foreignKeyMarker : _reversedForeignKeyMarker);
				writer.Write(' ');
				writer.WriteObject(Symbol.Intern(constraintName));
			}
		}

		/// <summary>
		/// Builds one node. A bad list shape or an unknown table is reported into parentErrors with
		/// a null return; problems inside the node's entries go to the node's own Errors, and the
		/// node is still built from its valid entries.
		/// </summary>
		[CanBeNull]
		private static RowGraphDefinition TableNodeFromSingleList(SingleList list, ISchemaMetadata metadata, Func<Symbol, bool> lookup, ref SinglyLinkedList<string> parentErrors)
		{
			var match = _tableNodePattern.Match(list);
			if (match.Failed)
			{
				parentErrors.Push("Invalid list representation of a RowGraphDefinition.TableNode.:\n" + list);
				return null;
			}

			var tableName = _tableName.Get(match);

			if (!metadata.TryGetTableDescriptor(tableName.Name, out var _))
			{
				parentErrors.Push("UNKNOWN TABLE: " + tableName);
				return null;
			}

			// Each list starts empty and Push prepends, so entries X then Y are held as Y, X until
			// the reversal below restores input order.
			SinglyLinkedList<ForeignKeyTransition> foreignKeyTransitions = default;
			SinglyLinkedList<IgnoredForeignKeyTransition> ignoredForeignKeyTransitions = default;
			SinglyLinkedList<RowGraphDefinitionApplication> subGraphApplications = default;
			SinglyLinkedList<string> errors = default;

			// Each entry is tried as follow, then ignore, then apply. A parser returns null
			// without an error when the keyword differs, but also returns null after recording an
			// error when the keyword matched and validation failed; such an entry then also
			// reaches the generic error below, so it reports two errors.
			foreach (var transitionList in _transitionList.Get(match))
			{
				var foreignKeyTransition = TransitionFromSingleList(transitionList, metadata, lookup, ref errors);
				if (foreignKeyTransition != null)
				{
					foreignKeyTransitions.Push(foreignKeyTransition);
					continue;
				}

				var ignoredForeignKeyTransition = IgnoredTransitionFromSingleList(transitionList, metadata, ref errors);
				if (ignoredForeignKeyTransition != null)
				{
					ignoredForeignKeyTransitions.Push(ignoredForeignKeyTransition);
					continue;
				}

				var subGraphApplication = DefinitionApplicationFromSingleList(transitionList, lookup, ref errors);
				if (subGraphApplication != null)
				{
					subGraphApplications.Push(subGraphApplication);
					continue;
				}

				errors.Push("Not a valid transition definition:\n" + transitionList);
			}

			foreignKeyTransitions.ReverseDestructively();
			ignoredForeignKeyTransitions.ReverseDestructively();
			subGraphApplications.ReverseDestructively();

			// A follow entry whose constraint does not start at tableName makes this constructor
			// throw ArgumentOutOfRangeException, which leaves Read as that exception rather than
			// as a collected error.
			RowGraphDefinition newDefinition = new RowGraphDefinition(tableName.Name, foreignKeyTransitions, ignoredForeignKeyTransitions, subGraphApplications);

			// The constructor's empty Errors stays when nothing was collected.
			if (errors.Any())
			{
				errors.ReverseDestructively();
				newDefinition.Errors = errors;
			}

			return newDefinition;
		}

		/// <summary>
		/// Returns null without an error when the list is not a follow entry; otherwise checks the
		/// direction keyword and constraint name, then parses the nested table node with the same
		/// errors list.
		/// </summary>
		private static ForeignKeyTransition TransitionFromSingleList(SingleList list, ISchemaMetadata metadata, Func<Symbol, bool> lookup, ref SinglyLinkedList<string> errors)
		{
			var followMatch = _followPattern.Match(list);
			if (followMatch.Failed)
			{
				return null;
			}

			SingleList foreignKeySpecification = _foreignKeySpecification.Get(followMatch);

			var foreignKeySpecificationMatch = _foreignKeySpecificationPattern.Match(foreignKeySpecification);
			if (foreignKeySpecificationMatch.Failed)
			{
				errors.Push("Invalid transition type definition:\n" + foreignKeySpecification);
				return null;
			}

			Symbol foreignKeyType = _foreignKeyType.Get(foreignKeySpecificationMatch);
			ForeignKeyConstraintDirection direction;
			// Only the foreign-key and reversed-foreign-key keywords map to a direction; any other
			// symbol is an error.
			if (foreignKeyType == _foreignKeyMarker)
			{
				direction = ForeignKeyConstraintDirection.FromReferencingTable;
			}
			else if (foreignKeyType == _reversedForeignKeyMarker)
			{
				direction = ForeignKeyConstraintDirection.ToReferencingTable;
			}
			else
			{
				errors.Push("Invalid transition type: " + foreignKeyType);
				return null;
			}

			Symbol constraintName = _constraintName.Get(foreignKeySpecificationMatch);
			if (!metadata.TryGetForeignKeyConstraintByName(constraintName.Name, out ForeignKeyConstraint transitionConstraint))
			{
				errors.Push("UNKNOWN CONSTRAINT:\n" + foreignKeySpecification);
				return null;
			}

			// The comment variable holds zero or one string; the first is taken when present,
			// otherwise empty.
			string comment = _comment.Get(followMatch).Any() ? _comment.Get(followMatch).First() : string.Empty;
			SingleList tableNode = _tableNode.Get(followMatch);
			// Structural errors of the nested node land in this errors list, that is in the
			// enclosing node's Errors, and a failure here adds a second error quoting the whole
			// nested list.
			RowGraphDefinition rowGraphDefinition = TableNodeFromSingleList(tableNode, metadata, lookup, ref errors);
			if (rowGraphDefinition == null)
			{
				errors.Push("Not a valid table node definition list:\n" + tableNode);
				return null;
			}

			// The nested node's own errors are also set on the transition.
			return new ForeignKeyTransition(transitionConstraint, direction, rowGraphDefinition, comment)
			{
				Errors = rowGraphDefinition.Errors
			};
		}

		/// <summary>
		/// Same checks as TransitionFromSingleList, but the constraint lookup only confirms it
		/// exists; only its name is kept.
		/// </summary>
		private static IgnoredForeignKeyTransition IgnoredTransitionFromSingleList(SingleList list, ISchemaMetadata metadata, ref SinglyLinkedList<string> errors)
		{
			var match = _ignorePattern.Match(list);
			if (match.Failed)
			{
				return null;
			}

			SingleList foreignKeySpecification = _foreignKeySpecification.Get(match);

			var foreignKeySpecificationMatch = _foreignKeySpecificationPattern.Match(foreignKeySpecification);
			if (foreignKeySpecificationMatch.Failed)
			{
				errors.Push("Invalid transition type definition:\n" + foreignKeySpecification);
				return null;
			}

			Symbol foreignKeyType = _foreignKeyType.Get(foreignKeySpecificationMatch);
			ForeignKeyConstraintDirection foreignKeyDirection;
			if (foreignKeyType == _foreignKeyMarker)
			{
				foreignKeyDirection = ForeignKeyConstraintDirection.FromReferencingTable;
			}
			else if (foreignKeyType == _reversedForeignKeyMarker)
			{
				foreignKeyDirection = ForeignKeyConstraintDirection.ToReferencingTable;
			}
			else
			{
				errors.Push("Invalid transition type: " + foreignKeyType);
				return null;
			}

			Symbol foreignKeyConstraintName = _constraintName.Get(foreignKeySpecificationMatch);
			if (!metadata.TryGetForeignKeyConstraintByName(foreignKeyConstraintName.Name, out var _))
			{
				errors.Push("UNKNOWN CONSTRAINT:\n" + foreignKeySpecification);
				return null;
			}

			string comment = _comment.Get(match).Any() ? _comment.Get(match).First() : string.Empty;
			return new IgnoredForeignKeyTransition(foreignKeyConstraintName.Name, foreignKeyDirection, comment);
		}

		/// <summary>
		/// lookup only reports whether a definition with this name exists; the definition itself is
		/// resolved later by name.
		/// </summary>
		private static RowGraphDefinitionApplication DefinitionApplicationFromSingleList(SingleList list, Func<Symbol, bool> lookup, ref SinglyLinkedList<string> errors)
		{
			var match = _applyPattern.Match(list);
			if (match.Failed)
			{
				return null;
			}

			Symbol definitionName = _definitionName.Get(match);

			if (!lookup(definitionName))
			{
				errors.Push("UNKNOWN ROW GRAPH DEFINITION: " + definitionName);
				return null;
			}

			return new RowGraphDefinitionApplication(definitionName.Name);
		}

		/// <summary>
		/// A null top-level node always throws DefinitionReaderException with the structural
		/// errors. Otherwise errors anywhere in the tree throw only when throwOnErrors is true;
		/// with false the definition is returned and its errors are in AllErrors.
		/// </summary>
		[NotNull]
		public static RowGraphDefinition Read(TextReader input, ISchemaMetadata metadata, Func<string, bool> lookup, bool throwOnErrors = true)
		{
			// The cast throws InvalidCastException when the first object read is not a list.
			SingleList graphDescription = (SingleList)new SingleListReader().Read(input);

			SinglyLinkedList<string> parseErrors = default;
			RowGraphDefinition result = TableNodeFromSingleList(graphDescription, metadata, sym => lookup(sym.Name), ref parseErrors);

			// A null result must have recorded at least one error; an empty list here means the
			// parsers broke that rule.
			if (result == null && !parseErrors.Any())
			{
				throw new InvalidOperationException("Internal error in RowGraphDefinition.Read.");
			}

			parseErrors.ReverseDestructively();
			// Top-level parseErrors only receive entries when result is null, so a built result
			// takes its errors from AllErrors instead.
			ICollection<string> allErrors = (ICollection<string>)result?.AllErrors.ToArray() ?? parseErrors;

			// && binds tighter than ||, so a null result throws regardless of throwOnErrors.
			if (result == null || throwOnErrors && allErrors.Any())
			{
				throw new RowGraphDefinition.DefinitionReaderException(result, allErrors);
			}

			return result;
		}
	}
}
