/*
 * Holds one labeled value from a client's details, with flags marking which kind of link the value
 * can become.
 */
using System;

namespace TelveTro.Practice.Infolets
{
	[System.Diagnostics.DebuggerDisplay("{Label} = {Data}, Primary={Primary}")]
	class ClientDataModel
	{
		public string Label { get; set; }
		public string Data { get; set; }
		public bool Primary { get; set; }
		public bool IsEmail { get; set; }
		public bool IsAddress { get; set; }
		public bool IsUrl { get; set; }
		/// <summary>
		/// Also true when only a contact key is set, so a plain entry with ContactKey 42 still
		/// counts as a link.
		/// </summary>
		public bool IsLink => this.IsEmail || this.IsAddress || this.IsUrl || this.ContactKey != null;
		public Tuple<string, string, string, string> AddressData { get; set; }
		public int? ContactKey { get; set; }
	}
}
