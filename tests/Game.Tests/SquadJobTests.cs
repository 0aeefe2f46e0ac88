using System.Linq;
using TMPro;
using Xunit;

namespace Game.Tests
{
    /// <summary>J5 (squad: line-up table, tactics, save) from the start through the host's commands.</summary>
    public class SquadJobTests : HostSession
    {
        const string Page = "MainMenu/contentGroup/Squad";

        [Fact]
        public void ChangedTacticIsSavedToTheServer()
        {
            LogIn();
            Assert.DoesNotContain("error", Touch("click MainMenu/squad"));
            Assert.True(Until(() => Screen().Contains(Page + "/TablePage/tableContent/squadPlayerNode(Clone)/textName_Fix"), 10), Screen());

            // The player picks "Very Offensive" (the first row) for batting; the save panel comes up.
            Host.Commands.Find(Page + "/TacticPage/Batting_Mentality/dropdown").GetComponent<TMP_Dropdown>().value = 0;
            Until(() => false, 1);
            Assert.DoesNotContain("error", Touch("click " + Page + "/SaveSquadPanel/SaveBtn"));

            Assert.True(Until(() => !Screen().Contains(Page + "/SaveSquadPanel/SaveBtn"), 15), "the save got no reply");
            var batting = DataManager.Instance.NewTacticData.First(t => t.Name == "Batting Mentalilty").id;
            Assert.Equal("Very Offensive", UserManager.Instance.SquadData.NewTactics[batting]);
        }
    }
}
