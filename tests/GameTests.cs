/*
 * Drives the game through Program.Frame, with the same line commands that Main reads, and checks
 * the scene objects and what Debug.Log printed. xUnit builds a new instance for each test, so the
 * field initializer's Program.Layout resets the shared Engine and gives each test a fresh scene.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// One class, as the engine's scene is shared: its tests run one at a time.
public class GameTests {
	GameController game = Program.Layout();

	AlienCode[] Aliens => new[] { game.alien1, game.alien2, game.alien3, game.alien4 };

	// Plays a frame for each line, as the start does, and returns what they printed.
	static string Play(params string[] lines) {
		var output = new StringWriter();
		// Debug.Log writes to Console.Out, so a fresh writer here captures only what these frames
		// log.
		System.Console.SetOut(output);
		foreach (string line in lines) Program.Frame(line);
		return output.ToString();
	}

	/// <summary>
	/// Five X presses step through level_0 to level_4, and the empty frame then shows level_5 and
	/// the player.
	/// </summary>
	string ToAction() => Play("x", "x", "x", "x", "x", "");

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

	[Fact]
	public void AShotThatHitsTakesOneLifeAndShowsWhere() {
		ToAction();
		Vector3 spot = game.targetSpot.localPosition;
		string output = Play("click");
		// Every alien starts at 5 lives, so one alien at 4 with a total of 19 means the shot took
		// exactly one life.
		AlienCode hit = Assert.Single(Aliens, a => a.lives == 4);
		Assert.Equal(19, Aliens.Sum(a => a.lives));
		Assert.Contains("gunShotSound plays", output);
		Assert.Contains("hit somethings, name: [" + hit.gameObject.name + "]", output);
		Match at = Regex.Match(output, @"created gunShotEffect\(Clone\) at \((.+), (.+), (.+)\)");
		for (int i = 0; i < 3; i++) {
			float offset = float.Parse(at.Groups[i + 1].Value, CultureInfo.InvariantCulture) - hit.transform.position[i];
			// The effect's position is printed with two decimals, hence 0.01 of slack on the
			// collider's half size.
			float half = hit.GetComponent<Collider>().size[i] / 2 + 0.01f;
			Assert.InRange(offset, -half, half);
		}
		Assert.NotEqual(spot, game.targetSpot.localPosition);
		Assert.InRange(game.targetSpot.localPosition.x, -860, -660);
		Assert.InRange(game.targetSpot.localPosition.y, -500, -300);
	}

	[Fact]
	public void AShotThatMissesTakesNoLife() {
		ToAction();
		foreach (AlienCode alien in Aliens) alien.transform.position = new Vector3(0, 100, 10);
		Vector3 spot = game.targetSpot.localPosition;
		Assert.Contains("hit nothing", Play("click"));
		Assert.All(Aliens, a => Assert.Equal(5, a.lives));
		Assert.NotEqual(spot, game.targetSpot.localPosition);
	}

	[Fact]
	public void KillingAllFourWinsAndXLeadsBack() {
		ToAction();
		foreach (AlienCode alien in Aliens) alien.lives = 0;
		// alien4 at 1 keeps the fight going; setting it to -1 below shows that lives under zero
		// also count as killed.
		game.alien4.lives = 1;
		Play("", "");
		Assert.True(game.level_5.activeSelf);
		game.alien4.lives = -1;
		Play("", "");
		Assert.False(game.level_5.activeSelf || game.characterController.activeSelf);
		Assert.True(game.mainCamera.gameObject.activeSelf && game.level_Won.activeSelf && game.typewriter.isPlaying);
		Play("x", "");
		Assert.True(game.level_0.activeSelf);
		Assert.False(game.level_Won.activeSelf);
		ToAction();
		Play("");
		Assert.True(game.level_5.activeSelf);
		Assert.All(Aliens, a => Assert.Equal(5, a.lives));
	}

	[Fact]
	public void AliensIdleWhenShownAndDieAtZeroLives() {
		string shown = ToAction();
		foreach (AlienCode alien in Aliens) Assert.Contains(alien.gameObject.name + " plays idle", shown);
		game.alien1.lives = 1;
		Assert.DoesNotContain("isDead", Play(""));
		game.alien1.lives = 0;
		Assert.Contains("alien1 isDead = True", Play(""));
	}

	[Fact]
	public void AGunshotEffectLastsItsTimeToLive() {
		ToAction();
		Play("click");
		// The effect is not removed after 0.9 seconds but is removed after 1.1 in all, so its
		// lifetime lies between the two.
		Assert.DoesNotContain("removed", Play("wait 0.9"));
		Assert.Contains("removed gunShotEffect(Clone)", Play("wait 0.2"));
	}

	[Fact]
	public void AnAlienBulletLogsWhatItMeets() {
		ToAction();
		// The clone's trigger collider sits on alien2's box, so the next frame reports the
		// overlap.
		UnityEngine.Object.Instantiate(game.alienBullet, game.alien2.transform.position, Quaternion.identity);
		Assert.Contains("Collision,  alien2", Play(""));
	}

	[Fact]
	public void KeysTheSceneDoesNotUseChangeNothing() {
		Play("x", "");
		// Once the story begins, a click shoots nothing and logs nothing before the action scene.
		Assert.Empty(Play("click", ""));
		Play("x", "x", "x", "x", "");
		Assert.Empty(Play("x", ""));
		Assert.True(game.level_5.activeSelf);
	}
}
