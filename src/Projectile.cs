using UnityEngine;

public class Projectile : MonoBehaviour {
	public Vector3 direction;
	public float speed = 10f;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Only logs the collision; direction and speed are not read in this class.
	/// </summary>
	void OnTriggerEnter(Collider other) {
		Debug.Log("Collision,  " + other.gameObject.name);
	}
}
