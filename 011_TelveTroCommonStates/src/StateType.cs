/*
 * Kinds of entry, used to filter StateList results.
 */
namespace TelveTro.Common.States
{
	public enum StateType {USState, CanadianProvince, USTerritory, Region};

}
