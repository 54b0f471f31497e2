using System.IO;
using UnityEngine;
using Xunit;

// One class, as the engine's scene is shared: its tests run one at a time.
public class GameTests {
	GameController game = Program.Layout();

	// Plays a frame for each line, as the start does, and returns what they printed.
	static string Play(params string[] lines) {
		var output = new StringWriter();
		System.Console.SetOut(output);
		foreach (string line in lines) Program.Frame(line);
		return output.ToString();
	}

	[Fact]
	public void XLeadsThroughTheStoryIntoTheActionScene() {
		GameObject[] levels = { game.level_0, game.level_1, game.level_2, game.level_3, game.level_4 };
		for (int i = 0; i < 5; i++) {
			Play("x");
			Assert.True(levels[i].activeSelf);
			if (i > 0) Assert.False(levels[i - 1].activeSelf);
			Assert.Equal(i > 0, game.typewriter.isPlaying);
		}
		Play("");
		Assert.True(game.level_5.activeSelf && game.characterController.activeSelf);
		Assert.False(game.level_4.activeSelf || game.mainCamera.gameObject.activeSelf);
		Assert.Equal(game.level_5.transform.FindChild("start_pos").position, game.characterController.transform.position);
	}
}
