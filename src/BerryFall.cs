/*
 * Moves one falling piece down its lane in steps on a timer, and near the floor decides whether
 * the man caught it. Each progress call takes one step and then schedules the next, using the
 * codDelay it reads from Setup. Because it reads that value on every step, Setup's shrinking delay
 * speeds up every piece. A catch plays the crunch effects and has Setup score it and move the
 * piece back to the top. A miss ends the round.
 */
using UnityEngine;

public class BerryFall : MonoBehaviour {

	private float dist;
	private float delay;
	private float sHeight;
	private float floorY;
	private float ceilingY;
	private float myHeight;
	public GameObject manHeight;
	private float manH;
	public GameObject man1;
	public GameObject man2;
	public GameObject man3;
	public GameObject jump1;
	public GameObject jump2;
	public GameObject jump3;
	public bool paused;
	public GameObject scriptObject;
	public GameObject audioObject;

	public GameObject strawb1;
	public GameObject strawb2;

	public GameObject bones;
	public GameObject explo1;
	public GameObject explo2;
	public GameObject explo3;

	/// <summary>
	/// The piece starts paused, so the progress call due one second in does nothing. Setup's
	/// justDoIt later unpauses the piece and calls progress itself.
	/// </summary>
	void Start () {
		paused = true;
		sHeight = 2f * Camera.main.orthographicSize;
		floorY = (-sHeight / 2f) + .75f;
		myHeight = GetComponent<Renderer> ().bounds.size.y;
		manHeight = GameObject.Find ("manHeight");
		// Only the size of the manHeight object is used here, to set the catch line in progress.
		manH = manHeight.GetComponent<Renderer> ().bounds.size.y;
		ceilingY = sHeight / 2f + myHeight / 2f;
		dist = 1f;
		Invoke ("progress", 1f);
	}

	public void progress() {
		delay = scriptObject.GetComponent<Setup> ().codDelay;
		if (!paused) {
			Vector3 pos = new Vector3 (transform.position.x, transform.position.y - dist, transform.position.z);
			transform.position = pos;
			// The int overload of Random.Range returns 0 to 99. So 0-32 gives 1 berry set, 33-66
			// gives 2 and 67-99 gives 3, using the same numbering as setBerries.
			float random = Random.Range (0, 100);
			int berries = 0;
			if (transform.position.y > floorY) {
				// The check runs when the next step would take the piece below half a man's height
				// above the floor. The exact x match holds because pieces and men both take their
				// x from the same up sprites.
				if (pos.y - dist < floorY + manH / 2f) {
					if (transform.position.x == scriptObject.GetComponent<Setup> ().currentMan.transform.position.x) {
						crunch (scriptObject.GetComponent<Setup> ().currentMan);
						audioObject.GetComponent<AudioSource>().clip = audioObject.GetComponent<audioStuff> ().crunchClip;
						audioObject.GetComponent<AudioSource> ().Play ();
						scriptObject.GetComponent<Setup> ().jumpMan ();
						scriptObject.GetComponent<Setup> ().checkCod (gameObject);
						if (scriptObject.GetComponent<Setup> ().gameOn) {
							Invoke ("progress", delay);
						}
					} else {
						print ("!!!!!!!DEAD!!!!!!!");
						audioObject.GetComponent<AudioSource>().clip = audioObject.GetComponent<audioStuff> ().dieClip;
						audioObject.GetComponent<AudioSource> ().Play ();
						scriptObject.GetComponent<Setup> ().gameOn = false;
						scriptObject.GetComponent<Setup> ().killMe ();
					}
				} else if (scriptObject.GetComponent<Setup> ().gameOn) {
					// Far from the floor the piece waits for its next step. The chain stops once
					// gameOn is false.
					Invoke ("progress", delay);
				}
			} else {
				// At the floor the piece goes back above the stack. The berries picked here
				// replace the ones checkCod placed.
				if (random < 33) {
					berries = 1;
				} else if (random >= 33 && random <=66) {
					berries = 2;
				} else if (random > 66) {
					berries = 3;
				}
				scriptObject.GetComponent<Setup> ().checkCod (gameObject);
				setBerries (berries);
			}
		}
	}
	/// <summary>
	/// Puts the two berries at this piece's height in the two lanes other than position, with man1,
	/// man2 and man3 as lanes 1, 2 and 3. Any other value leaves them where they are.
	/// </summary>
	public void setBerries(int position) {
		if (position == 1) {
			strawb1.transform.position = new Vector3 (man2.transform.position.x, transform.position.y, 0);
			strawb2.transform.position = new Vector3 (man3.transform.position.x, transform.position.y, 0);
		} else if (position == 2) {
			strawb1.transform.position = new Vector3 (man1.transform.position.x, transform.position.y, 0);
			strawb2.transform.position = new Vector3 (man3.transform.position.x, transform.position.y, 0);
		} else if (position == 3) {
			strawb1.transform.position = new Vector3 (man1.transform.position.x, transform.position.y, 0);
			strawb2.transform.position = new Vector3 (man2.transform.position.x, transform.position.y, 0);
		}
	}

	/// <summary>
	/// Starts the bones' fly-away above the caught man. It then shows, for 0.25 seconds, the
	/// explosion sprites of the two other lanes, chosen by the man's object name.
	/// </summary>
	public void crunch(GameObject guy) {
		bones.transform.position = new Vector3 (guy.transform.position.x, guy.transform.position.y + GetComponent<Renderer> ().bounds.size.y, 0);
		bones.transform.rotation = guy.transform.rotation;
		bones.GetComponent<BerryFlyAway> ().reset ();
		if (guy.name == "up1") {
			explo2.SetActive (true);
			explo3.SetActive (true);
			Invoke ("hideExplos", 0.25f);
		} else if (guy.name == "up2") {
			explo1.SetActive (true);
			explo3.SetActive (true);
			Invoke ("hideExplos", 0.25f);
		} else if (guy.name == "up3") {
			explo1.SetActive (true);
			explo2.SetActive (true);
			Invoke ("hideExplos", 0.25f);
		}
	}
	public void hideExplos() {
		explo1.SetActive (false);
		explo2.SetActive (false);
		explo3.SetActive (false);
	}
}
