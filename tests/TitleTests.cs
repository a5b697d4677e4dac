/*
 * Runs the title screen from timed scripts. A first run saves the default display and volumes and
 * ignores a press made before the prompt at about one second. A later press fades out and loads
 * Scene1 about 1.1 seconds later. A second run applies the saved settings without saving.
 */
using UnityEngine;
using Xunit;

public class TitleTests
{
	[Fact]
	public void FirstRunSavesTheDisplayAndAPressAfterThePromptLoadsScene1()
	{
		var play = new Play().Run("0.5 press Jump\n1.5 press DashDown\n4 end");
		Assert.True(play.Says("saved: resolutionX = 1920"));
		Assert.True(play.Says("saved: musicVolume = 1"));
		Assert.True(play.Says("saved: soundEffectsVolume = 1"));
		Assert.InRange(play.When("shown: txtAnyButton"), 1f, 1.1f);
		// The press at 0.5 came before the prompt and did nothing.
		Assert.Equal(1.5f, play.When("animation: Fade Fade_Out"), 2);
		Assert.InRange(play.When("scene loaded: Scene1"), 2.6f, 2.7f);

		// A saved fullscreen=1 is read back as windowed.
		play.Saved("resolutionX=1280", "resolutionY=720", "fullscreen=1", "musicVolume=0.3");
		play = new Play(play.folder).Run("2 end");
		Assert.True(play.Says("screen: 1280x720 windowed"));
		Assert.False(play.Says("saved:"));
		Assert.Equal(0.3f, UI_Manager.musicVolume);
	}
}
