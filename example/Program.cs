// Does the Unity editor's and player's part: lays out the scene, then plays a frame for each typed line.
using System;
using System.Globalization;
using UnityEngine;

public static class Program {
	// Lays out the scene as the editor wires GameController, in place of any scene before.
	public static GameController Layout() {
		Engine.Reset();
		GameObject level_5 = Make("level_5", null, false);
		Make("start_pos", level_5);
		Make("end_pos", level_5).transform.position = new Vector3(0, 0, 20);
		var aliens = new AlienCode[4];
		for (int i = 0; i < 4; i++) {
			// one alien in each quarter of the gun's spread, 10 ahead of start_pos
			GameObject alien = Make("alien" + (i + 1), level_5);
			alien.transform.position = new Vector3(i % 2 * 5 - 2.5f, i / 2 * 5 - 2.5f, 10);
			alien.AddComponent<Collider>().size = new Vector3(5, 5, 1);
			alien.AddComponent<Animator>();
			aliens[i] = alien.AddComponent<AlienCode>();
		}
		GameObject player = Make("characterController", null, false);
		player.transform.position = new Vector3(0, 0, -50);
		// prefabs: only their clones play
		GameObject prefabs = Make("prefabs", null, false);
		GameObject effect = Make("gunShotEffect", prefabs);
		effect.AddComponent<DeleteAfterTime>();
		GameObject bullet = Make("alienBullet", prefabs);
		bullet.AddComponent<Collider>().isTrigger = true;

		// made last, so that the aliens' Update comes before its own
		GameController game = Make("GameController").AddComponent<GameController>();
		game.mainCamera = Make("Main Camera").AddComponent<Camera>();
		game.level_0 = Make("level_0", null, false);
		game.level_1 = Make("level_1", null, false);
		game.level_2 = Make("level_2", null, false);
		game.level_3 = Make("level_3", null, false);
		game.level_4 = Make("level_4", null, false);
		game.level_5 = level_5;
		game.level_Won = Make("level_Won", null, false);
		game.level_Lost = Make("level_Lost", null, false);
		game.characterController = player;
		game.fpsCamera = Make("fpsCamera", player).AddComponent<Camera>();
		game.gunShotEffect = effect.AddComponent<ParticleSystem>();
		game.gunShotSound = Make("gunShotSound").AddComponent<AudioSource>();
		game.typewriter = Make("typewriter").AddComponent<AudioSource>();
		game.targetSpot = Make("targetSpot").AddComponent<RectTransform>();
		game.alienBullet = bullet.AddComponent<Projectile>();
		game.alien1 = aliens[0];
		game.alien2 = aliens[1];
		game.alien3 = aliens[2];
		game.alien4 = aliens[3];
		return game;
	}

	static GameObject Make(string name, GameObject parent = null, bool shown = true) {
		var o = new GameObject(name) { activeSelf = shown };
		o.transform.parent = parent?.transform;
		return o;
	}

	// x presses X, click the left mouse button, wait S lets S seconds pass; else a tenth of a second.
	public static void Frame(string line) {
		if (line == "x") Engine.Frame(0.1f, KeyCode.X);
		else if (line == "click") Engine.Frame(0.1f, KeyCode.Mouse0);
		else if (line.StartsWith("wait ")) Engine.Frame(float.Parse(line.Substring(5), CultureInfo.InvariantCulture));
		else Engine.Frame(0.1f);
	}

	static void Main() {
		Layout();
		for (string line; (line = Console.ReadLine()) != null;) Frame(line);
	}
}
