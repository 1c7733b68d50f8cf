/*
 * Checks that the first frames show the main menu with its title, an empty best record and a call
 * that creates the news banner.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest {
	[Fact]
	public void FirstFramesShowTheMainMenuWithTheTitle() {
		Assert.IsType<MainMenuGUI>(ui.CurrentGUIScene);
		Assert.Equal("OVS_MainMenu", OverlayState());
		Assert.True(Drawn("Texture title"));
		Assert.True(Drawn("Label 330,220,130,90 -Best Record-\nStage : 0\nKills : 0\nDifficulty : Easy"));
		Assert.Equal(GameState.MAIN_MENU, gm.GetCurState());
		Assert.Contains(GamevilBinding.calls, c => c.StartsWith("GamevilBinding.createNewsBanner"));
	}
}
