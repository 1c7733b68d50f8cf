using UnityEngine;
using Xunit;

public class StartTests : GameTest {
	[Fact]
	public void FirstFramesShowTheMainMenuWithTheTitle() {
		Assert.IsType<MainMenuGUI>(ui.CurrentGUIScene);
		Assert.Equal("OVS_MainMenu", OverlayState());
		Assert.True(Drawn("Texture title"));
		Assert.Equal(GameState.MAIN_MENU, gm.GetCurState());
		Assert.Contains(GamevilBinding.calls, c => c.StartsWith("GamevilBinding.createNewsBanner"));
	}
}
