/*
 * Pulses its object's scale without end between 0.5 above and 0.5 below its starting scale. It
 * uses the same lerp-toward-target steps as growl, but faster.
 */
using UnityEngine;

public class throb : MonoBehaviour {
	private Vector3 maxScale;
	private Vector3 minScale;
	private bool growing;
	private Vector3 startScale;
	private Vector3 endScale;
	private float buffer;
	private float speed;
	void Start () {
		speed = 3.5f;
		buffer = .055f;
		maxScale = new Vector3 (transform.localScale.x + 0.5f, transform.localScale.y + 0.5f, transform.localScale.z + 0.5f);
		minScale = new Vector3 (transform.localScale.x -0.5f, transform.localScale.y - 0.5f, transform.localScale.z - 0.5f);
		growing = true;
		endScale = maxScale;
	}
	
	// Update is called once per frame
	void Update () {
		startScale = transform.localScale;
		if (growing) {
			if (transform.localScale.x >= maxScale.x - buffer) {
				endScale = minScale;
				growing = false;
			}
		} else {
			// The buffer turns the pulse before it would need to reach minScale or maxScale, which
			// the lerp only approaches.
			if (transform.localScale.x <= minScale.x + buffer) {
				endScale = maxScale;
				growing = true;
			}
		}
		transform.localScale = Vector3.Lerp (startScale, endScale, Time.deltaTime * speed);
	}
}
