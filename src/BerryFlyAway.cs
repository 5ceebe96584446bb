/*
 * Plays a two-stage toss. After reset, Update eases the object 2 units up over 0.2 seconds, then
 * drops it from wherever it stopped to 2 units below its start over 0.45 seconds while turning it
 * upside down, and finally hides it.
 */
using UnityEngine;

public class BerryFlyAway : MonoBehaviour {

	private float flyTime;
	private float fallTime;
	private float currentFlyTime;
	private float currentFallTime;
	public bool flying;
	public bool falling;
	private Vector3 startPos;
	private Vector3 endPos;
	private Quaternion startRot;
	private Quaternion endRot;
	private float t;
	private float floorY;

	void Start () {

	}

	// Update is called once per frame
	void Update () {
		if (flying) {
			currentFlyTime += Time.deltaTime;
			if (currentFlyTime > flyTime) {
				currentFallTime = 0;
				flying = false;
				falling = true;
				startPos = transform.position;
				startRot = transform.rotation;
				endPos = new Vector3 (transform.position.x, floorY, 0);
			} else {
				t = currentFlyTime / flyTime;
				// Sine easing makes the rise fast at first and slow at the end. Halfway through
				// the time, t is sin(pi/4), about 0.71 of the way up.
				t = Mathf.Sin (t * Mathf.PI * 0.5f);
				transform.position = Vector3.Lerp (startPos, endPos, t);
			}
		}
		if (falling) {
			currentFallTime += Time.deltaTime;
			if (currentFallTime > fallTime) {
				currentFallTime = fallTime;
				gameObject.SetActive (false);
				falling = false;
			} else {
				t = currentFallTime / fallTime;
				// 1 - cos eases the drop in, starting slow and speeding up. Passing fallTime hides
				// the object without snapping it to endPos.
				t = 1 - Mathf.Cos (t * Mathf.PI * 0.5f);
				transform.position = Vector3.Lerp (startPos, endPos, t);
				transform.rotation = Quaternion.Lerp (startRot, endRot, t);
			}
		}
	}

	/// <summary>
	/// Must be called after the object has been placed, because floorY and both paths are taken
	/// from its current transform.
	/// </summary>
	public void reset () {
		gameObject.SetActive (true);
		floorY = transform.position.y - 2f;
		flyTime = 0.2f;
		fallTime = 0.45f;
		currentFlyTime = 0;
		currentFallTime = 0;
		startPos = transform.position;
		endPos = new Vector3 (transform.position.x, transform.position.y + 2f, 0);
		startRot = transform.rotation;
		endRot = Quaternion.AngleAxis (180, Vector3.back);
		flying = true;
		falling = false;
	}
}
