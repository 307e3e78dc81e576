namespace TelveTro.Practice.Integration.Digita
{
	/// <summary>
	/// Entity kinds with fixed numeric codes; new members need their own explicit values, not the
	/// next number in order.
	/// </summary>
	public enum EntityType
	{
		None = 0,
		Person = 995,
		SoleTrade = 996,
		Partnership = 997,
		Company = 998,
		Trust = 999,
		Estate = 1000,
        UnincorporatedCharity = 993,
        IncorporatedCharity = 994,
        // The kinds of entity the integration service exchanges (read by the Digita provider).
        Error = 1,
        Client = 2,
        Contact = 3,
        Relationship = 4,
        Order = 5,
        Goal = 6,
        ServiceOffering = 7,
        GeneralOffering = 8,
        Firm = 9,
	}
}
