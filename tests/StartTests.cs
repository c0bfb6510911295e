using Xunit;

public class StartTests
{
	[Fact]
	public void TitleTapReachesTheTutorialBattle()
	{
		GameWorld.Start(title: true);
		Assert.DoesNotContain("UI Root", GameWorld.Run("show"));
		GameWorld.Run("wait 7", "tap", "wait 1");

		string screen = GameWorld.Run("show");
		Assert.Equal("Beginnings: Tutorial", GameWorld.Game.currentMission.name);
		Assert.Contains("UI Root/PartyView/SkillButton0/Label", screen);
		Assert.Contains("UI Root/Boost [click]", screen);
		Assert.Single(GameWorld.Game.partyManager.members);

		GameWorld.Run("wait 35");
		Assert.True(GameManager.battleMode);
		Assert.NotEmpty(GameWorld.Game.currentEncounter.enemies);
	}
}
