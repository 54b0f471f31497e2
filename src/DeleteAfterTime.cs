using UnityEngine;

public class DeleteAfterTime : MonoBehaviour {
	public float timeToLive = 1f;

	float start;
	// Use this for initialization
	void Start () {
		start = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		// Lifetime is measured from Start, so a timeToLive of 1 removes the object on the first
		// frame more than one second later.
		if (Time.time - start > timeToLive) {
			Destroy(gameObject);
		}
	}
}
