using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartPageShowsAndATapLoadsTheNextScene()
	{
		using (Play play = new Play("before_title"))
		{
			play.Frames(100);
			Assert.True(play.Drawn("GUIs/before_title/backgrounds/splash"));
			play.Until(() => play.Drawn("GUIs/before_title/buttons/start_btn"), 30);
			play.Tap(320, 600);
			play.Until(() => Runtime.loadedScene != "before_title", 200);
			Assert.Equal("Story", Runtime.loadedScene);
		}
	}
}
