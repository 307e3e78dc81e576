/*
 * Checks StateList filtering by kind. The parameterless constructor includes provinces,
 * territories and regions. Three false flags leave only US states.
 */
using System.Linq;
using TelveTro.Common.States;
using Xunit;

namespace Program.Tests.P011
{
    public class StateListTests
    {
        [Fact]
        public void StatesAreListedWithProvincesTerritoriesAndRegionsOnlyWhenAskedFor()
        {
            State[] all = new StateList().GetStateList();
            State[] statesOnly = new StateList(false, false, false).GetStateList();

            Assert.All(statesOnly, state => Assert.Equal(StateType.USState, state.Type));
            Assert.Contains(statesOnly, state => state.PostalCode == "OH" && state.Name == "Ohio");
            Assert.Contains(all, state => state.PostalCode == "ON" && state.Type == StateType.CanadianProvince);
            // The list from GetStateList(false, true, true) must equal the full list minus
            // Canadian provinces, in the same order, so the first flag drops provinces.
            Assert.Equal(all.Where(s => s.Type != StateType.CanadianProvince).Select(s => s.PostalCode),
                new StateList().GetStateList(false, true, true).Select(s => s.PostalCode));
            // Name lookup ignores case: "puerto rico" gives "PR".
            Assert.Equal("PR", new StateList().GetPostalCodeFromStateName("puerto rico"));
            // A lowercase postal code gives an empty string, so code lookup is case-sensitive and
            // returns "" when nothing matches.
            Assert.Equal("", new StateList().GetStateNameFromPostalCode("oh"));
        }
    }
}
