using UnityEngine;

/// <summary>
/// Death is signalled only through the Animator's "isDead" flag; the object stays alive and keeps
/// its collider.
/// </summary>
public class AlienCode : MonoBehaviour {
	Animator anim;
	
	float shotDelay;
	float lastShotTime;

	public int lives = 5;

	// Use this for initialization
	void Start () {
		anim = GetComponent<Animator>();
		anim.Play("idle");
	}
	
	// Update is called once per frame
	void Update () {
		if (lives <= 0) {
			anim.SetBool("isDead", true);
		}
	}

	public void canShoot() {
	}
}
