/*
 * Runs once per round on the man it is added to. It plays the growl, swells him by 0.5 and shrinks
 * him back. It then starts play through Setup.justDoIt, swaps the title cards and removes itself.
 */
using UnityEngine;

public class growl : MonoBehaviour {
	private Vector3 maxScale;
	private Vector3 minScale;
	private bool growing;
	private Vector3 startScale;
	private Vector3 endScale;
	private float buffer;
	private float speed;
	public GameObject scriptObject;
	private bool done;
	public GameObject audioObject;

	void Start () {
		audioObject = GameObject.Find ("AUDIO");
		audioObject.GetComponent<AudioSource> ().loop = false;
		audioObject.GetComponent <AudioSource>().clip = audioObject.GetComponent<audioStuff> ().growlClip;
		audioObject.GetComponent<AudioSource> ().Play ();
		scriptObject = GameObject.Find ("SCRIPTS");
		done = false;
		speed = 2f;
		buffer = .055f;
		// minScale is the scale at the start, so the man ends the growl at his normal size.
		maxScale = new Vector3 (transform.localScale.x + 0.5f, transform.localScale.y + 0.5f, transform.localScale.z + 0.5f);
		minScale = new Vector3 (transform.localScale.x, transform.localScale.y, transform.localScale.z);
		growing = true;
		endScale = maxScale;
	}

	void Update () {
		if (!done) {
			startScale = transform.localScale;
			if (growing) {
				if (transform.localScale.x >= maxScale.x - buffer) {
					endScale = minScale;
					growing = false;
				}
			} else {
				if (transform.localScale.x <= minScale.x + buffer) {
					audioObject.GetComponent<AudioSource> ().clip = audioObject.GetComponent<audioStuff> ().goClip;
					audioObject.GetComponent<AudioSource> ().Play ();
					// Snapping to minScale removes the small gap the buffer left.
					transform.localScale = minScale;
					scriptObject.GetComponent<Setup> ().justDoIt ();
					scriptObject.GetComponent<Setup> ().and.SetActive (false);
					scriptObject.GetComponent<Setup> ().GoCard.SetActive (true);
					done = true;
					// Removing the component ends the effect. The return skips the final Lerp on
					// this frame.
					Destroy (GetComponent<growl> ());
					return;
				}
			}
			// Each frame covers deltaTime * speed of the remaining gap, about 1/30 at 60 fps. The
			// scale therefore only approaches its target, and the 0.055 buffer is what lets each
			// turn happen.
			transform.localScale = Vector3.Lerp (startScale, endScale, Time.deltaTime * speed);
		}
	}
}
