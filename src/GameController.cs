/*
 * Runs the game as a state machine that steps through a fixed series of scenes. Input checks only
 * set nextState, and the next Update applies the change by calling CleanupLevel on the old state
 * and then SetupLevel on the new one. Each call switches the matching scene object, camera and
 * typewriter sound on or off. Scenes 0 to 4 and the won and lost scenes advance when X is pressed.
 * In the action scene, a left click casts a ray from the centre of the view, bent by a random
 * spread, and each click takes one life from any AlienCode it hits. Once all four aliens have no
 * lives left, the game moves to the won scene.
 */
using UnityEngine;
using UnityEngine.Assertions.Must;
using UnityEngine.UI;

public class GameController : MonoBehaviour {
	public GameObject level_0;
	public GameObject level_1;
	public GameObject level_2;
	public GameObject level_3;
	public GameObject level_4;
	public GameObject level_5;
	public GameObject level_Won;
	public GameObject level_Lost;

	public Camera mainCamera;	
	
	public GameObject characterController;
	public Camera fpsCamera;
	public ParticleSystem gunShotEffect;
	/// <summary>
	/// Random spread whose x and y each lie in [-1, 1] and whose z is 0. Aiming scales it by 0.5
	/// and the UI marker scales it by 100.
	/// </summary>
	Vector3 offsetVector;

    /// <summary>
    /// sound effect just for when player shoots gun.
    /// </summary>
	public AudioSource gunShotSound;

    /// <summary>
    /// sound effect just for when a new scene starts, its an sound of someone typing up a new scene.
    /// </summary>
	public AudioSource typewriter;

	public RectTransform targetSpot;
	
	/// <summary>
	/// Limits how far the shot ray reaches and sets the length of the debug ray.
	/// </summary>
	float weaponRange = 1000f;

	public Projectile alienBullet;
    public AlienCode alien1;
    public AlienCode alien2;
    public AlienCode alien3;
    public AlienCode alien4;

	private enum GameState {
		JustStarted,

		Scene_0,
		Scene_1,
		Scene_2,
		Scene_3,
		Scene_4,
		Scene_5_Action,

		// OUTCOMES
		SceneGameLost,
		SceneGameWon
	}

	private GameState currentState;
	/// <summary>
	/// Differs from currentState only between an input check and the start of the next Update, when
	/// the transition runs.
	/// </summary>
	private GameState nextState;

	Transform currentStartPos;
	Transform currentEndPos;

	// Use this for initialization
	void Start () {
		Debug.Log("Starting game");
		currentState = GameState.JustStarted;
		// Because the two states differ, the first Update runs a transition.
		// CleanupLevel(JustStarted) matches no branch, and SetupLevel(Scene_0) turns on the main
		// camera and level_0.
		nextState = GameState.Scene_0;

		GenNewOffsetVector();
	}

	// Update is called once per frame
	void Update () {
		if (currentState != nextState) {
			// making transition happen
			Debug.Log("Changing state from: [" + currentState + "] to: [" + nextState + "]");

			// cleanup old state
			CleanupLevel(currentState);
			// Cleanup must run before setup because most scenes share mainCamera. Cleanup turns it
			// off and the next setup turns it back on.
			currentState = nextState;

			SetupLevel(currentState);
		}

		if (currentState == GameState.Scene_0) {
			if (Input.GetKeyDown(KeyCode.X)) {
				nextState = GameState.Scene_1;
			}
		} else if (currentState == GameState.Scene_1) {
			if (Input.GetKeyDown(KeyCode.X)) {
				nextState = GameState.Scene_2;
			}
		} else if (currentState == GameState.Scene_2) {
			if (Input.GetKeyDown(KeyCode.X)) {
				nextState = GameState.Scene_3;
			}
		} else if (currentState == GameState.Scene_3) {
			if (Input.GetKeyDown(KeyCode.X)) {
				nextState = GameState.Scene_4;
			}
		} else if (currentState == GameState.Scene_4) {
			if (Input.GetKeyDown(KeyCode.X)) {
				nextState = GameState.Scene_5_Action;
			}
		}
		 else if (currentState == GameState.Scene_5_Action) { 
			// A viewport point of (0.5, 0.5) is the centre of fpsCamera's view, and a z of 0 puts
			// the point at the camera itself.
			Vector3 origin = fpsCamera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0));
		    // The offset is added along world axes. For example, an offset of (1, -1, 0) adds
		    // (0.5, -0.5, 0) to forward.
		    Vector3 direction = fpsCamera.transform.forward + offsetVector * 0.5f;

			Debug.DrawRay(origin, direction * weaponRange, Color.green);
			if (Input.GetKeyDown(KeyCode.Mouse0)) {
				gunShotSound.Play();
				RaycastHit hit;

				if (Physics.Raycast(origin, direction, out hit, weaponRange)) {
				// target hit
					GameObject hitObject = hit.collider.gameObject;
					Vector3 hitPoint = hit.point;
					// The effect spawns at whatever collider is hit, alien or not.
					Instantiate(gunShotEffect, hitPoint, Quaternion.identity);
					AlienCode alien = hitObject.GetComponent<AlienCode>();

					if (alien != null) {
						// Lives keep dropping below zero on later hits. AlienCode plays its death
						// state once lives reach 0.
						alien.lives = alien.lives - 1;
					}

					Debug.Log("hit somethings, name: [" + hitObject.name + "]");
				} else {
					// no target hit
					Debug.Log("hit nothing");
				}

				// A new spread is drawn after every click, hit or miss, so the marker moves after
				// each shot.
				GenNewOffsetVector();
			}

			// This is checked every frame of the action scene, so all four alien fields must be
			// assigned.
			if (alien1.lives <= 0 && alien2.lives <= 0 && alien3.lives <= 0 && alien4.lives <= 0) {
				nextState = GameState.SceneGameWon;
			}
		}
		  else if (currentState == GameState.SceneGameWon) {
			if (Input.GetKeyDown(KeyCode.X)) {
				nextState = GameState.Scene_0;
			}
		} else if (currentState == GameState.SceneGameLost) {
			if (Input.GetKeyDown(KeyCode.X)) {
				nextState = GameState.Scene_0;
			}
		}
	}

	// When the gun shoots, its spread a little.
	void GenNewOffsetVector() {
		float x = Random.Range(-1f, 1f);
		float y = Random.Range(-1f, 1f);

		offsetVector = new Vector3(x, y, 0);
		
		// update the target spot location
		targetSpot.localPosition = new Vector3(-760, -400, 0) + offsetVector * 100f;
	}

	// Disable the level input image
	// Disable the level background
	// Disable the main camera.
	void CleanupLevel(GameState stateToClean) {
		if (stateToClean == GameState.Scene_0) {
			mainCamera.gameObject.SetActive(false);
			level_0.SetActive(false);
		} else if (stateToClean == GameState.Scene_1) {
			mainCamera.gameObject.SetActive(false);
			level_1.SetActive(false);
			this.typewriter.Stop();

		} else if (stateToClean == GameState.Scene_2) {
			mainCamera.gameObject.SetActive(false);
			level_2.SetActive(false);
			this.typewriter.Stop();

		} else if (stateToClean == GameState.Scene_3) {
			mainCamera.gameObject.SetActive(false);
			level_3.SetActive(false);
			this.typewriter.Stop();

		} else if (stateToClean == GameState.Scene_4) {
			mainCamera.gameObject.SetActive(false);
			level_4.SetActive(false);
			this.typewriter.Stop();
		} else if (stateToClean == GameState.Scene_5_Action) {
			// The action scene uses the character controller in place of the main camera, so that
			// is what gets turned off here.
			characterController.SetActive(false);
			level_5.SetActive(false);
			this.typewriter.Stop();
		} else if (stateToClean == GameState.SceneGameWon) { 
			mainCamera.gameObject.SetActive(false);
			level_Won.SetActive(false);

			this.typewriter.Stop();
		} else if (stateToClean == GameState.SceneGameLost) { 
			mainCamera.gameObject.SetActive(false);
			level_Lost.SetActive(false);
			
			this.typewriter.Stop();
		}
	}

	// Enable the level input image
	// Enable the level background
	// Enable the main camera.
	void SetupLevel(GameState stateToEnter) {
		if (stateToEnter == GameState.Scene_0) {
			mainCamera.gameObject.SetActive(true);
			level_0.SetActive(true);
		} else if (stateToEnter == GameState.Scene_1) {
			mainCamera.gameObject.SetActive(true);
			level_1.SetActive(true);
			
			// The typewriter plays in every scene except Scene_0 and the action scene. Cleanup
			// stops it when leaving any scene other than Scene_0.
			typewriter.Play();
		} else if (stateToEnter == GameState.Scene_2) {
			mainCamera.gameObject.SetActive(true);
			level_2.SetActive(true);
			
			typewriter.Play();
		} else if (stateToEnter == GameState.Scene_3) {
			mainCamera.gameObject.SetActive(true);
			level_3.SetActive(true);
			
			typewriter.Play();
		} else if (stateToEnter == GameState.Scene_4) {
			mainCamera.gameObject.SetActive(true);
			level_4.SetActive(true);
			
			typewriter.Play();
		} else if (stateToEnter == GameState.Scene_5_Action) {
			this.SetStartAndEndPos(level_5);
			// each play starts with all four aliens alive
			alien1.lives = alien2.lives = alien3.lives = alien4.lives = 5;
			
			level_5.SetActive(true);
			
			// enable Character controller
			
			characterController.SetActive(true);
		} else if (stateToEnter == GameState.SceneGameWon) {
			mainCamera.gameObject.SetActive(true);
			level_Won.SetActive(true);

			typewriter.Play();
		} else if (stateToEnter == GameState.SceneGameLost) {
			mainCamera.gameObject.SetActive(true);
			level_Lost.SetActive(true);

			typewriter.Play();
		}
	}

	// Forcefully move the player to the start pos
	void SetStartAndEndPos(GameObject levelContainer) {
		// The level object must have a direct child named start_pos. The end_pos child is looked
		// up and stored but not used here.
		currentStartPos = levelContainer.transform.FindChild("start_pos");
		currentEndPos = levelContainer.transform.FindChild("end_pos");

		characterController.transform.position = currentStartPos.position;
	}
}
