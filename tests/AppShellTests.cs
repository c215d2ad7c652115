using Xunit;

public class AppShellTests
{
	[Fact]
	public void StartShowsTheMenu()
	{
		string screen = new Session().Run("wait 3");
		Assert.Contains("scene: _eSceneMenu", screen);
		Assert.Contains("buttons: _goBtnPlay _goBtnMusic _goBtnInstructions _goBtnAbout _goBtnQuit", screen);
	}
}
