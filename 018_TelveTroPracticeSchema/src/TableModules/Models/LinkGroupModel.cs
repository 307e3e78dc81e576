/*
 * Wraps a link group DataRow and keeps a BindingList of LinkModel objects built over the group's
 * child link rows. Its properties read and write the row's columns directly. One constructor loads
 * an existing row with its links ordered by their Sort column. The other fills a new row with an
 * allocated key and adds it to its table through Commit. Delete and MoveLink change both the list
 * and the underlying rows.
 */
namespace TelveTro.PracticeSchema.TableModules.Models
{
	using System.ComponentModel;
	using System.Data;
	using TelveTro.Common.DataService;
	using TelveTro.PracticeSchema.Enumerations;
	using JetBrains.Annotations;
	using System;

	[System.Diagnostics.DebuggerDisplay( "{Description}" )]
	public class LinkGroupModel : IDataErrorInfo
	{
		private readonly BindingList< LinkModel > _links;

		public LinkGroupModel( [NotNull] DataRow linkGroupRow )
		{
			Row = linkGroupRow;

			_links = new BindingList< LinkModel >();

			var linkRows = linkGroupRow.GetChildRows( "FK_Link__Link_Group" );
			// Rows are sorted by ascending Sort before they are wrapped, so list positions follow
			// the stored order: Sort values 2, 0, 1 are built in the order 0, 1, 2.
			Array.Sort( linkRows, (a, b) => ( (int) a[ (string) LinkEntity.Sort ] ).CompareTo( (int) b[ (string) LinkEntity.Sort ] ) );
			foreach( var linkRow in linkRows )
				_links.Add( new LinkModel( this, linkRow ) );

			Links.ListChanged += Links_ListChanged;
		}

		public LinkGroupModel(
			[NotNull] ICommonDataService dataService,
			[NotNull] DataRow newLinkGroupRow,
			int tableInformationKey,
			int rowKey,
			[NotNull] string description )
		{
			Row = newLinkGroupRow;

			_links = new BindingList< LinkModel >();

			// The key is allocated before any link exists, because new links copy this group's
			// LinkGroupKey into their own rows.
			LinkGroupKey = dataService.AllocateUniqueIdentifier( LinkGroupEntity.Instance );

			Row[ (string) LinkGroupEntity.TableInformationKey ] = tableInformationKey;
			Row[ (string) LinkGroupEntity.RowKey ] = rowKey;
			Row[ (string) LinkGroupEntity.Description ] = description;

			Links.ListChanged += Links_ListChanged;

			Commit();
		}

		public void Delete()
		{
			// Each link's Delete removes that link from Links, so the loop runs over a copy rather
			// than the list it changes.
			var links = new LinkModel[ Links.Count ];
			Links.CopyTo( links, 0 );

			foreach( var link in links )
				link.Delete();

			_links.Clear();

			Row.Delete();
		}

		public void Commit()
		{
			// The group row is added before its links so their parent row is already in the table;
			// an attached row is left where it is.
			if( Row.RowState == DataRowState.Detached )
				Row.Table.Rows.Add( Row );

			foreach( var link in Links )
				link.Commit();
		}

		private void Links_ListChanged( object sender, ListChangedEventArgs e )
		{
		}

		[ NotNull ]
		public BindingList< LinkModel > Links => _links;

		[ NotNull ]
		public string Description
		{
			get => (string) Row[ (string) LinkGroupEntity.Description ];
			set => Row[ (string) LinkGroupEntity.Description ] = value;
		}

		public int RowKey
		{
			get => (int) Row[ (string) LinkGroupEntity.RowKey ];
			set => Row[ (string) LinkGroupEntity.RowKey ] = value;
		}

		[ NotNull ]
		public DataRow Row { get; private set; }

		public int Sort
		{
			get => (int) Row[ (string) LinkGroupEntity.Sort ];
			set => Row[ (string) LinkGroupEntity.Sort ] = value;
		}

		public int LinkGroupKey
		{
			get => (int) Row[ (string) LinkGroupEntity.LinkGroupKey ];
			private set => Row[ (string) LinkGroupEntity.LinkGroupKey ] = value;
		}

		public void MoveLink( [ NotNull ] LinkModel link, [ NotNull ] LinkGroupModel newParent, int index, ICommonDataService dataService )
		{
			// The clone gets a new key and its rows are already added to the tables, and setting
			// LinkGroup rewrites its LinkGroupKey. Both lists are then renumbered from 0. Moving a
			// link into a group of three at index 1 leaves Sort values 0 to 3, with the clone at
			// 1.
			Links.Remove( link );

			var clone = link.Clone( dataService );
			link.Delete();

			newParent.Links.Insert( index, clone );
			clone.LinkGroup = newParent;

			foreach( var list in new[] { newParent.Links, Links } )
				for( var i = 0; i < list.Count; i++ )
					list[ i ].Sort = i;
		}

		public string this[ string columnName ]
		{
			get
			{
				if( !Row.HasErrors )
					return string.Empty;

				return columnName == nameof( Description ) ? Row.GetColumnError( "Description" ) : string.Empty;
			}
		}

		public string Error => string.Empty;
	}
}
