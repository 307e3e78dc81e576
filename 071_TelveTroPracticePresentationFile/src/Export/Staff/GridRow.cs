namespace TelveTro.Practice.Presentation.File.Export.Staff
{
	/// <summary>One staff member in the export grid (the grid binds FirstName, LastName and Email besides the base columns).</summary>
	public class GridRow : GridRowBase
	{
		private string _firstName = string.Empty;
		private string _lastName = string.Empty;
		private string _email = string.Empty;

		public string FirstName
		{
			get { return _firstName; }
			set { _firstName = value; }
		}

		public string LastName
		{
			get { return _lastName; }
			set { _lastName = value; }
		}

		public string Email
		{
			get { return _email; }
			set { _email = value; }
		}
	}
}
