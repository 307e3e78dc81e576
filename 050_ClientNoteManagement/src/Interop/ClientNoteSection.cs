using System;
using System.Text.RegularExpressions;
using ClientNoteManagement.DataManagement;


namespace ClientNoteManagement.Interop
{
/// <summary>
/// Exposed to COM hosts as an ISection holding one client's notes, one field per host application.
/// </summary>
[System.Runtime.InteropServices.ComVisible(true)]
 public class ClientNoteSection: ISection
	{
		private const string					_sectionDescription = "Client Notes";
	
		private string							_tin;

		//the notes
		private string							_utwYyNotes;
		private string							_fcsNotes;
		private string							_faNotes;
		private string							_practiceNotes;

		//regexes
		Regex _ultraTaxRegex = new Regex(@"(\\ut(\d\d)\\utw(\d\d)d?\.exe)|(\\ut(\d\d)\\utwappd?\.exe)",RegexOptions.IgnoreCase);
		Regex _filecabinetRegex = new Regex(@"\\cabinet\\fcabd?\.exe",RegexOptions.IgnoreCase);
		Regex _fixedAssetsRegex = new Regex(@"(\\dsw\\dswd?.exe)|(\\dsw\\dswappd?.exe)",RegexOptions.IgnoreCase);

		#region Constructor
		/// <summary>
		/// Every note starts empty, never null, so the change comparisons in SetFieldFromPath treat
		/// an unset note as "".
		/// </summary>
		public ClientNoteSection()
		{
			UtwYyNotes = "";
			FcsNotes = "";
			FaNotes = "";
			PracticeNotes = "";
		}

		public ClientNoteSection(string tin):this()
		{
			// A null TIN is stored as "", so getTIN never returns null for this constructor.
			if(String.IsNullOrEmpty(tin))
			{
				Tin = "";
			}
			else
			{
				Tin = tin;
			}
		}
		#endregion

		#region Public Ultility Properties
		public string Tin
		{
			get{return _tin;}
			set{_tin=value;}
		}

		public string UtwYyNotes
		{
			get{return _utwYyNotes;}
			set{_utwYyNotes=value;}
		}

		public string FcsNotes
		{
			get{return _fcsNotes;}
			set{_fcsNotes=value;}
		}

		public string FaNotes
		{
			get{return _faNotes;}
			set{_faNotes=value;}
		}

		public string PracticeNotes
		{
			get{return _practiceNotes;}
			set{_practiceNotes=value;}
		}
		#endregion

		#region Use-specific Public Methods

		/// <summary>
		/// Names and order are the public field list: fieldAt and fieldCount read them by
		/// reflection, and getFieldData and setFieldData compare against ToString. Renaming or
		/// reordering a member changes the COM-visible field names and indexes.
		/// </summary>
		public enum Fields
		{
			UltraTax08, FileCabinet, FixedAssets, Practice
		}

		//sets notes dependent upon the hostAppPath
		/// <summary>
		/// Sets the notes dependent upon the hostAppPath
		/// </summary>
		/// <param name="hostAppPath">The path of the calling executable</param>
		/// <param name="hostAppSettings">The settings to save. (notes to save)
		/// </param>
		/// <returns>True if the notes changed</returns>
		public bool SetFieldFromPath(string hostAppPath, string hostAppSettings)
		{
			//We need to return true if anything dirtied.
			bool returner = false;

			// The case labels must match the names AppNameManager returns exactly; any other name
			// throws.
			string passedInAppName = AppNameManager.AppNameFromPath(hostAppPath);
						
			switch(passedInAppName)
			{
				case "UltraTax CS":
					// Returns true only when the value actually differs, so writing the same text
					// does not mark the section dirty.
					if(UtwYyNotes!=hostAppSettings)
					{
						UtwYyNotes = hostAppSettings;
						returner=true;
					}
				break;
				case "FileCabinet CS":
					if(FcsNotes!=hostAppSettings)
					{
						FcsNotes = hostAppSettings;
						returner=true;
					}
				break;
				case "Fixed Assets CS":
					if(FaNotes!=hostAppSettings)
					{
						FaNotes = hostAppSettings;
						returner=true;
					}
				break;
				case "Practice CS":
					if(PracticeNotes!=hostAppSettings)
					{
						PracticeNotes = hostAppSettings;
						returner=true;
					}
				break;
				default:
					throw new ArgumentException("hostAppPath is not a valid application");
			}	

			return returner;

		}

		/// <summary>
		/// Gets the notes for the application specified by hostAppPath
		/// </summary>
		public string GetFieldFromPath(string hostAppPath)
		{
			string passedInAppName = AppNameManager.AppNameFromPath(hostAppPath);
			switch(passedInAppName)
			{
				case "UltraTax CS":
					return UtwYyNotes;
				case "FileCabinet CS":
					return FcsNotes;
				case "Fixed Assets CS":
					return FaNotes;
				case "Practice CS":
					return PracticeNotes;
				default:
					throw new ArgumentException("hostAppPath is not a valid application");
			}	

		}
		#endregion

		#region ISection Implementation
		
		/// <summary>
		/// Returns the name of the field at the index specified
		/// </summary>
		public string fieldAt(short pos)
		{
			// A pos outside 0..3 throws IndexOutOfRangeException rather than ArgumentException.
			return Enum.GetNames(typeof(Fields))[pos];
		}

		/// <summary>
		/// Returns true if the name of the field specified is a global (demographic) field
		/// NOT a client note
		/// </summary>
		public bool fieldIsDemographic(string FieldName)
		{
			// Every field is a client note, so none is reported as demographic, whatever name is passed.
			return false;
		}

		/// <summary>
		/// Returns the number of fields
		/// </summary>
		public short fieldCount()
		{
			// Four with the current enum.
			return (short)Enum.GetValues(typeof(Fields)).GetLength(0);
		}

		/// <summary>
		/// Returns the data of the specified field name.
		/// </summary>
		public string getFieldData(string fieldName)
		{
			if(Fields.UltraTax08.ToString()==fieldName)
				return UtwYyNotes;
			else if(Fields.FileCabinet.ToString()==fieldName)
				return FcsNotes;
			else if(Fields.FixedAssets.ToString()==fieldName)
				return FaNotes;
			else if(Fields.Practice.ToString()==fieldName)
				return PracticeNotes;
			else
				throw new ArgumentException("Field Name: "+fieldName+" is invalid.");

		}

		/// <summary>
		/// Gets the Maximum length of the field. No real field limit
		/// so returns 0
		/// </summary>
		public short getFieldMaxLength(string fieldname)
		{
			// Zero signals that there is no length limit.
			return 0;
		}

		/// <summary>
		/// Returns the Section Description.
		/// </summary>
		public string getSectionDesc()
		{
			return _sectionDescription;
		}

		/// <summary>
		/// Returns the TIN
		/// </summary>
		public string getTIN()
		{
			return Tin;
		}

		/// <summary>
		/// This section has only one TIN, so the secondary and pre variants all return it.
		/// </summary>
		public string getSecondaryTIN()
		{
			return getTIN();
		}
		public string getPreSecondaryTIN()
		{
			return getSecondaryTIN();
		}
		public string getPreTIN()
		{
			return getTIN();
		}

		/// <summary>
		/// Sets the data of the provides field
		/// </summary>
		public bool setFieldData(string fieldName, string var)
		{
			if(Fields.UltraTax08.ToString()==fieldName)
				UtwYyNotes = var;
			else if(Fields.FileCabinet.ToString()==fieldName)
				FcsNotes = var;
			else if(Fields.FixedAssets.ToString()==fieldName)
				FaNotes = var;
			else if(Fields.Practice.ToString()==fieldName)
				PracticeNotes = var;
			else
				throw new ArgumentException("Field Name: "+fieldName+" is invalid.");
			
			// Always true once a valid field is set, even when the value is unchanged; unknown
			// names throw instead of returning false.
			return true;

		}

		/// <summary>
		/// Checks to see if TIN entries are valid.
		/// There is no primary or secondary TIN for the client notes, so it always returns true.
		/// </summary>
		public bool TINSValid(string primaryTin, string secondaryTin)
		{
			return true;
		}
		#endregion
	}
}
