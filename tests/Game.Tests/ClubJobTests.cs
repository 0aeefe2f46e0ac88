using Xunit;

namespace Game.Tests
{
    /// <summary>The club jobs (J16-J21) from the start, through the host's touch commands.</summary>
    public class ClubJobTests : HostSession
    {
        const string ClubPage = "MainMenu/contentGroup/Club/";

        [Fact]
        public void J18RenamedClubShowsTheServersNameOnTheClubPage()
        {
            LogIn();
            Touch("click MainMenu/club");
            Until(() => false, 1);
            Touch("click " + ClubPage + "frontEditButton");
            Touch("type " + ClubPage + "clubNameInputField Harbour Nine");
            Assert.Equal("", Touch("click " + ClubPage + "confirmButton"));

            Assert.True(Until(() => Screen().Contains(ClubPage + "sheldClubNameText \"Harbour Nine\""), 15), Screen());
            Assert.Equal("Harbour Nine", UserManager.Instance.ClubData.Name);
        }
    }
}
