/*
 * Wraps one link DataRow and exposes its columns as properties, with typed views of the target
 * string. For interaction links it also holds the related Interaction_Link and Interaction rows.
 * Links are either loaded from existing rows or built on new rows that get an allocated key and
 * staff and machine stamps, then added to their tables by Commit. Delete also removes the link
 * from its group's list. Clone builds a committed copy with a new key, which
 * LinkGroupModel.MoveLink uses to move links between groups.
 */
namespace TelveTro.PracticeSchema.TableModules.Models
{
	using System;
	using System.ComponentModel;
	using System.Data;
	using System.Drawing;
	using System.IO;
	using System.Linq;
	using System.Text;
	using System.Xml;
	using TelveTro.Common;
	using TelveTro.Common.DataService;
	using TelveTro.Common.Log;
	using TelveTro.Common.Settings;
	using TelveTro.PracticeSchema.Enumerations;
	using JetBrains.Annotations;

	[System.Diagnostics.DebuggerDisplay( "{Description}" )]
	public class LinkModel : IDataErrorInfo
	{
		private LinkGroupModel _linkGroup;

		public LinkModel( [NotNull] LinkGroupModel parent, [NotNull] DataRow existingLinkRow )
		{
			if( parent == null )
				throw new ArgumentNullException( nameof( parent ) );

			if( existingLinkRow == null )
				throw new ArgumentNullException( nameof( existingLinkRow ) );

			LinkRow = existingLinkRow;
			LinkGroup = parent;

			// Only interaction links carry extra rows: the link's first Interaction_Link child and
			// that row's parent Interaction row. For every other type both stay null.
			var linkType = (LinkType) existingLinkRow[ (string) LinkEntity.LinkTypeKey ];
			switch( linkType )
			{
				case LinkType.Interaction:
					InteractionLinkRow = existingLinkRow.GetChildRows( "FK_Interaction_Link__Link" )[ 0 ];
					if( InteractionLinkRow == null )
						throw new InvalidOperationException( "Links of type Interaction must have an associated InteractionLink row." );

					InteractionRow = InteractionLinkRow.GetParentRow( "FK_Interaction_Link__Interaction" );

					if( InteractionLinkRow == null || InteractionRow == null )
						throw new InvalidOperationException( "Expected Interaction_Link and Interaction rows to exist." );
					break;
			}
		}

		public LinkModel(
			[NotNull] ICommonDataService dataService,
			[NotNull] LinkGroupModel parent,
			LinkType linkType,
			[NotNull] string target,
			[NotNull] string description,
			[NotNull] DataRow linkRow,
			[CanBeNull] DataRow interactionLinkRow,
			[CanBeNull] DataRow interactionRow )
		{
			LinkRow = linkRow;
			// The LinkGroup setter writes LinkGroupKey only when the row already holds a different
			// non-null key, so on a row whose key is still null it is set a few lines below.
			LinkGroup = parent;

			var staffKey = dataService.Authorization.StaffKey;

			LinkRow[ (string) LinkEntity.LinkKey ] = dataService.AllocateUniqueIdentifier( LinkEntity.Instance );
			LinkRow[ (string) LinkEntity.LinkGroupKey ] = parent.LinkGroupKey;
			LinkRow[ (string) LinkEntity.LinkTypeKey ] = (int) linkType;
			LinkRow[ (string) LinkEntity.Sort ] = 0;
			LinkRow[ (string) LinkEntity.CreateStaffKey ] = staffKey;
			LinkRow[ (string) LinkEntity.UpdateStaffKey ] = staffKey;

			Target = target;
			Description = description;

			// If the machine name cannot be read, the exception is logged at info level and the
			// column keeps whatever it held.
			try
			{
				LinkRow[ (string) LinkEntity.CreateMachineName ] = Environment.MachineName;
			}
			catch( InvalidOperationException e )
			{
				Logger.Info( e );
			}

			LinkRow[ (string) LinkEntity.UpdateStaffKey ] = staffKey;

			switch( linkType )
			{
				case LinkType.Interaction:
					InteractionRow = interactionRow;
					InteractionLinkRow = interactionLinkRow;

					if( InteractionLinkRow == null )
						throw new InvalidOperationException( "Links of type Interaction must have an associated InteractionLink row." );

					// The interaction link row is tied to this link's new key and to the given
					// interaction, so interactionRow has to be non-null for this type.
					InteractionLinkRow[ (string) InteractionLinkEntity.LinkKey ] = LinkRow[ (string) LinkEntity.LinkKey ];
					InteractionLinkRow[ (string) InteractionLinkEntity.InteractionKey ] = interactionRow[ (string) InteractionEntity.InteractionKey ];
					break;
			}

			Commit();
		}

		[ NotNull ]
		public string Description
		{
			get => (string) LinkRow[ (string) LinkEntity.Description ];
			set => LinkRow[ (string) LinkEntity.Description ] = value;
		}

		[ NotNull ]
		public string Target
		{
			get => (string) LinkRow[ (string) LinkEntity.Target ];
			set => LinkRow[ (string) LinkEntity.Target ] = value;
		}

		public LinkType LinkType => (LinkType) LinkRow[ (string) LinkEntity.LinkTypeKey ];

		private DataRow LinkRow { get; set; }

		[ CanBeNull ]
		private DataRow InteractionLinkRow { get; set; }

		[ CanBeNull ]
		private DataRow InteractionRow { get; set; }

		public string Comment
		{
			get => LinkRow[ (string) LinkEntity.Comment ] as string;
			set => LinkRow[ (string) LinkEntity.Comment ] = value;
		}

		public int Sort
		{
			get => (int) LinkRow[ (string) LinkEntity.Sort ];
			// Sort is set from outside this class, by LinkGroupModel.MoveLink when it renumbers a
			// group after a move.
			internal set => LinkRow[ (string) LinkEntity.Sort ] = value;
		}

		public string CreateMachineName => LinkRow.Field< string >( (string) LinkEntity.CreateMachineName );

		public int? CreateStaffKey => LinkRow.Field< int? >( (string) LinkEntity.CreateStaffKey );

		public LinkGroupModel LinkGroup
		{
			get => _linkGroup;
			set
			{
				_linkGroup = value;
				if( !LinkRow[ (string) LinkEntity.LinkGroupKey ].Equals( DBNull.Value )
					&& (int) LinkRow[ (string) LinkEntity.LinkGroupKey ] != _linkGroup.LinkGroupKey )
				{
					LinkRow[ (string) LinkEntity.LinkGroupKey ] = _linkGroup.LinkGroupKey;
				}
			}
		}

		public bool Invokable => Accessible;

		public InteractionType? InteractionType
		{
			get
			{
				if( LinkType == LinkType.Interaction && InteractionRow != null )
					return (InteractionType?)InteractionRow.Field< int? >( (string) InteractionEntity.InteractionTypeKey );
				return null;
			}
		}

		public int? InteractionKey
		{
			get { return LinkType == LinkType.Interaction ? (int) InteractionLinkRow[ (string) InteractionEntity.InteractionKey ] : (int?) null; }
		}

		[ CanBeNull ]
		public string GoFileRoomDrawerId => LinkType == LinkType.GoFileRoomDocument ? GoFileRoomTarget.Item1 : null;

		[ CanBeNull ]
		public string GoFileRoomDocumentId => LinkType == LinkType.GoFileRoomDocument ? GoFileRoomTarget.Item2 : null;

		[ NotNull ]
		public void SetGoFileRoomTarget( [ NotNull ] string drawerId, [ NotNull ] string documentId )
		{
			// Both ids are percent-escaped so that an '&' inside them cannot be confused with the
			// separator: drawer 'A&B' and document '7' give 'A%26B&7'.
			Target = StringFormatter.Format( "{0}&{1}", Uri.EscapeDataString( drawerId ), Uri.EscapeDataString( documentId ) );
		}

		public Tuple< string, string > GoFileRoomTarget
		{
			get
			{
				// Splits on '&' and unescapes both halves, so 'A%26B&7' reads back as ('A&B',
				// '7'); only the first two parts are used.
				var split = Target.Split( '&' );
				return Tuple.Create( Uri.UnescapeDataString( split[ 0 ] ), Uri.UnescapeDataString( split[ 1 ] ) );
			}
		}

		[ NotNull ]
		public void SetFileCabinetTarget( [ NotNull ] string dataLocationAlias, [ NotNull ] string dataLocationPath, [ NotNull ] string itemId )
		{
			var stringBuilder = new StringBuilder();
			// The target is stored as a single element D whose attributes a, p and i hold the
			// alias, path and item id, with the writer escaping any special characters.
			using( var xmlWriter = XmlWriter.Create( stringBuilder ) )
			{
				xmlWriter.WriteStartElement( "D" );
				xmlWriter.WriteAttributeString( "a", dataLocationAlias );
				xmlWriter.WriteAttributeString( "p", dataLocationPath );
				xmlWriter.WriteAttributeString( "i", itemId );
				xmlWriter.WriteEndElement();
				xmlWriter.Close();
			}

			Target = stringBuilder.ToString();
		}

		public Tuple< string, string, string > FileCabinetTarget
		{
			get
			{
				var target = Target;
				var xmlDocument = new XmlDocument();
				// With no resolver set, the document is parsed without fetching external
				// resources; the attributes are read back in the same order SetFileCabinetTarget
				// writes them.
				xmlDocument.XmlResolver = null;
				xmlDocument.Load( new StringReader( target ) );
				var d = xmlDocument.SelectSingleNode( "/D" );

				return Tuple.Create( d.Attributes[ "a" ].Value, d.Attributes[ "p" ].Value, d.Attributes[ "i" ].Value );
			}
		}

		[ CanBeNull ]
		public Image Image { get; set; }

		public bool Accessible
		{
			get
			{
				switch( LinkType )
				{
					// File targets are checked as files and folder targets as directories; every
					// other link type, a web address included, counts as accessible.
					case LinkType.FileSystemFile:
						return File.Exists( Target );
					case LinkType.FileSystemFolder:
						return Directory.Exists( Target );
					default:
						return true;
				}
			}
		}

		public void Delete()
		{
			// The link leaves its group's list as well as having its row deleted, so callers need
			// not update the list themselves.
			LinkGroup.Links.Remove( this );
			LinkRow.Delete();
		}

		public void Commit()
		{
			// The link row is added before its interaction link row, and rows already in a table
			// are left alone, so a second Commit adds nothing.
			if( LinkRow.RowState == DataRowState.Detached )
				LinkRow.Table.Rows.Add( LinkRow );

			if( InteractionLinkRow != null && InteractionLinkRow.RowState == DataRowState.Detached )
				InteractionLinkRow.Table.Rows.Add( InteractionLinkRow );
		}

		/// <summary>A copy with the same target / description as the original, but with a unique primary key.</summary>
		[ NotNull ]
		public LinkModel Clone( ICommonDataService dataService )
		{
			LinkModel result;

			// New rows come from the data set that holds the group row, and the new LinkModel
			// constructor allocates the key and commits them.
			var dataSet = LinkGroup.Row.Table.DataSet;

			if( LinkType == LinkType.Interaction && InteractionLinkRow != null && InteractionRow != null )
			{
				var interactionLinkRow = dataSet.Tables[ "Interaction_Link" ].NewRow();

				DataSetTools.CopyRowValues( InteractionLinkRow, interactionLinkRow );

				result = new LinkModel(
					dataService,
					LinkGroup,
					LinkType,
					Target,
					Description,
					dataSet.Tables[ "Link" ].NewRow(),
					interactionLinkRow,
					InteractionRow );

				result.InteractionLinkRow[ (string) InteractionLinkEntity.LinkKey ] = result.LinkRow[ (string) LinkEntity.LinkKey ];
			}
			else
			{
				result = new LinkModel(
					dataService,
					LinkGroup,
					LinkType,
					Target,
					Description,
					LinkGroup.Row.Table.DataSet.Tables[ "Link" ].NewRow(),
					null,
					null );
			}

			// Copies the original's column values onto the copy, passing LinkKey as the column to
			// leave out so the newly allocated key is kept. The copy still belongs to the
			// original's group until the caller reassigns LinkGroup.
			DataSetTools.CopyRowValues( LinkRow, result.LinkRow, new[] { (string) LinkEntity.LinkKey } );

			return result;
		}

		public void MakeDescriptionUnique()
		{
			// Compares case-insensitively against every description in the group and appends a
			// number, starting at 2, until none matches. With 'Report' and 'report 2' present,
			// 'Report' becomes 'Report 3'.
			var append = 1;
			var proposedName = Description;

			while( append < int.MaxValue && LinkGroup.Links.Any( peer => proposedName.Equals( peer.Description, StringComparison.OrdinalIgnoreCase ) ) )
				proposedName = StringFormatter.Format( "{0} {1}", Description, Formatter.FormatInteger( ++append ) );

			Description = proposedName;
		}

		public string this[ string columnName ]
		{
			get
			{
				if( !LinkRow.HasErrors )
					return string.Empty;

				return columnName == nameof( Image ) ? LinkRow.GetColumnError( "Description" ) : string.Empty;
			}
		}

		public string Error => string.Empty;
	}
}
