using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>J5 (squad: line-up table, tactics, save) from the start through the host's commands.</summary>
    public class SquadJobTests : HostSession
    {
        const string Page = "MainMenu/contentGroup/Squad";
        const string Rows = Page + "/TablePage/tableContent/squadPlayerNode(Clone)";

        [Fact]
        public void J5SwappedPlayersAndChangedTacticAreSavedToTheServer()
        {
            LogIn();
            Assert.Equal("", Touch("click MainMenu/squad"));
            Assert.True(Until(() => Screen().Contains(Rows + "#2/textName_Fix"), 10), Screen());
            var a = Host.Commands.Find(Rows).GetComponent<SquadPlayerNode>().playerdata;
            var b = Host.Commands.Find(Rows + "#2").GetComponent<SquadPlayerNode>().playerdata;
            var squad = UserManager.Instance.SquadData;
            string posA = squad.GetLineUpPosition(a.ID, false), posB = squad.GetLineUpPosition(b.ID, false);
            var seeded = squad.Bolwers.ToList();

            // The field's mode buttons each show the new mode for a moment (powerplay, then back to regular).
            const string field = Page + "/TablePage/squadField/";
            foreach (var (button, mode) in new[] { ("regularButton", "powerplay"), ("powerPlayButton", "regular") })
            {
                Assert.Equal("", Touch("click " + field + button));
                Assert.Contains(Page + "/StatusPopup/Text \"In mode " + mode + "\"", Screen());
            }
            // The fielder at Slip is dropped on the empty Gully and moves there; the keeper (the first row) dropped on the
            // emptied Slip stays where he is.
            var fielder = squad.Players.First(p => squad.GetLineUpPosition(p.ID, false) == "Slip").ID;
            Assert.Equal("", Touch("drag " + field + "fieldArea/Slip/playerEntityPrefab(Clone) " + field + "fieldArea/Gully"));
            Assert.Contains(Page + "/SaveSquadPanel/SaveBtn", Screen());
            Assert.Equal("", Touch("drag " + Rows + " " + field + "fieldArea/Slip"));

            // The player drags the first row onto the second, picks "Very Offensive" (the first row) for batting, and saves.
            Assert.Equal("", Touch("drag " + Rows + " " + Rows + "#2"));
            // Then three drags in a row in the bowling list (past the first bowler, whose drags move players on the field).
            const string bowler = Page + "/TablePage/squadField/switcher/SubSquad/fielderGroup/bowler";
            Assert.Equal("", Touch("click " + Page + "/TablePage/squadField/switcher/switchButton"));
            System.Func<int, System.Guid> at = i => Host.Commands.Find(bowler + i).GetComponent<SubSquadItem>().PlayerData.ID;
            // The keeper (the first row) took the first bowler's place in the bowling list, and the other bowlers stayed.
            Assert.Equal(seeded.Select(id => id == b.ID ? a.ID : id), Enumerable.Range(1, 5).Select(at));
            var bowlers = new[] { at(1), at(4), at(3), at(2), at(5) };
            foreach (var (from, to) in new[] { (2, 3), (2, 4), (3, 4) })
                Assert.Equal("", Touch("drag " + bowler + from + " " + bowler + to));
            Assert.Equal("", Touch("select " + Page + "/TacticPage/Batting_Mentality/dropdown 0"));
            Assert.Equal("", Touch("click " + Page + "/SaveSquadPanel/SaveBtn"));
            Assert.True(Until(() => !Screen().Contains(Page + "/SaveSquadPanel/SaveBtn"), 15), "the save got no reply");

            SquadData saved = null;
            NetworkController.Instance.GetSquadData(squad.ID, (ok, data) => saved = NetworkResponseHelper.GetData<SquadData>(NetworkKeys.squadData, data));
            Assert.True(Until(() => saved != null, 10), "the server sent no squad");
            Assert.Equal(posB, saved.GetLineUpPosition(a.ID, false));
            Assert.Equal(posA, saved.GetLineUpPosition(b.ID, false));
            Assert.Equal("Gully", saved.GetLineUpPosition(fielder, false));
            Assert.Equal(bowlers, saved.Bolwers);
            var batting = DataManager.Instance.NewTacticData.First(t => t.Name == "Batting Mentalilty").id;
            Assert.Equal("Very Offensive", saved.NewTactics[batting]);
        }

        [Fact]
        public void LeavingWithoutSavingPutsTheSavedTacticBack()
        {
            // The server's tactics lack the toss decision, which the page still names.
            LogIn("--seed", Seed("\"Name\": \"Toss Decision\"", "\"Name\": \"Toss Call\""));
            Touch("click MainMenu/squad");
            Assert.True(Until(() => Screen().Contains(Rows + "/textName_Fix"), 10), Screen());
            var batting = DataManager.Instance.NewTacticData.First(t => t.Name == "Batting Mentalilty").id;
            var before = UserManager.Instance.SquadData.NewTactics[batting];
            Assert.Equal("", Touch("select " + Page + "/TacticPage/Batting_Mentality/dropdown 0"));

            Assert.Equal("", Touch("click MainMenu/home"));
            Assert.True(Until(() => Screen().Contains("ConfirmPopup/cancelButton"), 5), Screen());
            Assert.Equal("", Touch("click UIManager/canvas/ConfirmPopup/cancelButton"));

            Assert.True(Until(() => Screen().Contains("TopMenu/titleText \"HOME\""), 5), Screen());
            Assert.Equal(before, SquadManager.ManipulateSquadData.NewTactics[batting]);
            Touch("click MainMenu/squad");
            Assert.Matches(Page + "/TacticPage/Batting_Mentality/dropdown \\[dropdown [^\\]]*\\*\\d+ \"" + before + "\"", Screen());
            Assert.False(SquadManager.IsDataChanged);
        }
    }
}
