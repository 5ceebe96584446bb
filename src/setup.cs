/*
 * Runs each round. It lays out the three lanes and the ducking, jumping, explosion and bones
 * sprites from the camera size, stacks the falling pieces above the screen, and turns taps into
 * one-lane moves. A move shows a ducking sprite until checkMan lands it. BerryFall reads
 * currentMan and codDelay, and calls jumpMan and checkCod on a catch or killMe on a miss. reset
 * restarts play through growl, whose end calls justDoIt.
 */
using UnityEngine;
using UnityEngine.UI;

public class Setup : MonoBehaviour {
	public GameObject audioObject;
	public GameObject upLeft;
	public GameObject upMid;
	public GameObject upRight;
	public GameObject jumpLeft;
	public GameObject jumpMid;
	public GameObject jumpRight;
	private float upW;
	private float downW;
	public GameObject downLeft;
	public GameObject downRight;
	public GameObject manHeight;
	public GameObject logoCard;
	public GameObject titleCard;
	public GameObject and;
	public GameObject GoCard;
	public GameObject scoreCard;
	public GameObject newBest;

	private float codH;
	public GameObject[] cods;
	public GameObject highestCod;

	private int score;
	/// <summary>
	/// Seconds between steps of each piece. BerryFall reads it on every step, and jumpMan shortens
	/// it on each catch.
	/// </summary>
	public float codDelay;
	private float subtractTime;
	private float lowestDelay;

	private float sHeight;
	private float sWidth;
	public Text whiteText;
	public Text shadowText;
	public Text scoreText;
	public Text bestText;
	public bool gameOn;
	private float buffer;
	private float delay;

	/// <summary>
	/// Lane the man stands in, always one of the three up sprites. BerryFall compares its x with a
	/// piece's x to judge a catch.
	/// </summary>
	public GameObject currentMan;
	/// <summary>
	/// Lane a move is heading to. checkMan adopts it when the move lands.
	/// </summary>
	private GameObject nextMan;
	/// <summary>
	/// Lane whose jump sprite jumpLand must hide.
	/// </summary>
	private GameObject jumpingMan;
	public bool dead;

	private float floorY;

	public GameObject bones;
	public GameObject explo1;
	public GameObject explo2;
	public GameObject explo3;

	public GameObject tut1;
	public GameObject tut2;
	/// <summary>
	/// Set by the first tap and not cleared by reset, so killGo shows the tutorial only until the
	/// first tap.
	/// </summary>
	private bool hasMoved;

	/// <summary>
	/// Lays out the scene once. reset repeats the same layout, so any change here must be made in
	/// both places.
	/// </summary>
	void Start () {
		Invoke ("hideLogo", 3f);
		hasMoved = false;
		GoCard.SetActive (false);
		dead = false;
		buffer = 0.5f;
		codDelay = 1.25f;
		subtractTime = 0.02f;
		lowestDelay = 0.25f;
		delay = 0.25f;
		sHeight = 2f * Camera.main.orthographicSize;
		sWidth = sHeight * Camera.main.aspect;
		floorY = (-sHeight / 2f) + .75f;
		// Side lanes sit upW from the middle, which is the man sprite's width less 0.75. For a
		// width of 2.75, the lanes are at x -2, 0 and 2.
		upW = upMid.GetComponent<Renderer> ().bounds.size.x - .75f;
		downW = downLeft.GetComponent<Renderer> ().bounds.size.x;
		upMid.transform.position = new Vector3 (0, floorY, 0);
		upLeft.transform.position = new Vector3 (upMid.transform.position.x - upW, upMid.transform.position.y, 0);
		upRight.transform.position = new Vector3 (upMid.transform.position.x + upW, upMid.transform.position.y, 0);
		// Since the middle lane is at x 0, each ducking sprite sits halfway between the middle and
		// its side lane. It serves moves in either direction on that side.
		downLeft.transform.position = new Vector3 (upLeft.transform.position.x / 2f, floorY, 0);
		downRight.transform.position = new Vector3 (upRight.transform.position.x / 2f , floorY, 0);
		// manHeight is placed twice its height below the floor. Only its size is used, by
		// BerryFall.
		manHeight.transform.position = new Vector3 (0, floorY - (manHeight.GetComponent<Renderer> ().bounds.size.y * 2), 0);
		scoreCard.SetActive (false);

		score = 0;
		gameOn = false;

		//up guys
		currentMan = upMid;
		nextMan = currentMan;
		upMid.SetActive (false);
		upLeft.SetActive (false);
		upRight.SetActive (false);

		//down guys
		downLeft.SetActive (false);
		downRight.SetActive (false);

		//jumping guys
		jumpLeft.SetActive (false);
		jumpLeft.transform.position = upLeft.transform.position;
		jumpMid.SetActive (false);
		jumpMid.transform.position = upMid.transform.position;
		jumpRight.SetActive (false);
		jumpRight.transform.position = upRight.transform.position;

		//tutorial
		tut1.SetActive (false);
		tut1.transform.position = new Vector3 (upLeft.transform.position.x, floorY, 0);
		tut2.SetActive (false);
		tut2.transform.position = new Vector3 (upRight.transform.position.x, floorY, 0);

		//exploders
		explo1.transform.position = new Vector3 (upLeft.transform.position.x, upLeft.transform.position.y + (explo1.GetComponent<Renderer> ().bounds.size.y / 2f), 0);
		explo2.transform.position = new Vector3 (upMid.transform.position.x, upMid.transform.position.y + (explo1.GetComponent<Renderer> ().bounds.size.y / 2f), 0);
		explo3.transform.position = new Vector3 (upRight.transform.position.x, upRight.transform.position.y + (explo1.GetComponent<Renderer> ().bounds.size.y / 2f), 0);

		//skull crunch
		bones.transform.position = new Vector3 (upMid.transform.position.x, upMid.transform.position.y + bones.GetComponent<Renderer> ().bounds.size.y, 0);

		//cods
		codH = cods [0].GetComponent<Renderer> ().bounds.size.y;
		// The first piece starts half its height above the top edge, just off screen, and each
		// later one is codH higher, so the pieces stay codH apart.
		float height = (sHeight / 2f) + codH / 2f;
		float xPos = 0;
		for (int i = 0; i < cods.Length; i++) {
			// Values run 0-99. 0-32 picks left (1), 33-66 middle (2) and 67-99 right (3), the
			// numbering setBerries uses.
			float random = Random.Range (0, 100);
			int pos = 0;
			if (random < 33) {
				xPos = upLeft.transform.position.x;
				pos = 1;
			} else if (random >= 33 && random <=66) {
				xPos = upMid.transform.position.x;
				pos = 2;
			} else if (random > 66) {
				xPos = upRight.transform.position.x;
				pos = 3;
			}
			cods [i].transform.position = new Vector3 (xPos, height, 0);
			cods[i].GetComponent<BerryFall> ().setBerries (pos);
			height += codH;
		}

		// The last piece is the top of the stack, above which checkCod places recycled pieces.
		highestCod = cods [cods.Length - 1];
	}
	
	// Update is called once per frame
	void Update () {
		// Taps count only while a round runs. The tap becomes a world point so its x can be
		// compared with the lane positions.
		if (Input.GetMouseButtonDown(0) && !dead && gameOn) {
			prance(Camera.main.ScreenToWorldPoint(Input.mousePosition));
		}
	}

	/// <summary>
	/// Lands the move duck started: it hides the ducking sprite and shows the man in nextMan's
	/// lane. For a move into the middle, the side the man came from picks which ducking sprite to
	/// hide.
	/// </summary>
	public void checkMan() {
		if (nextMan == upLeft) {
			downLeft.SetActive (false);
			upLeft.SetActive (true);
		} else if (nextMan == upRight) {
			downRight.SetActive (false);
			upRight.SetActive (true);
		} else if (nextMan == upMid) {
			if (currentMan == upLeft) {
				downLeft.SetActive (false);
				upMid.SetActive (true);
			} else if (currentMan == upRight) {
				downRight.SetActive (false);
				upMid.SetActive (true);
			}
		}
		currentMan = nextMan;
	}
		
	/// <summary>
	/// Recycles a piece to codH above highestCod in a random lane, puts its berries in the other
	/// two lanes and makes it the new top. This keeps the column evenly spaced.
	/// </summary>
	public void checkCod (GameObject myCod) {
		float random = Random.Range (0, 100);
		int pos = 0;
		float xPos = 0;
		if (random < 33) {
			xPos = upLeft.transform.position.x;
			pos = 1;
		} else if (random >= 33 && random <=66) {
			xPos = upMid.transform.position.x;
			pos = 2;
		} else if (random > 66) {
			xPos = upRight.transform.position.x;
			pos = 3;
		}
		myCod.transform.position = new Vector3(xPos, highestCod.transform.position.y + codH, 0);
		myCod.GetComponent<BerryFall> ().setBerries (pos);
		highestCod=myCod;

	}
	/// <summary>
	/// Counts a catch and shows the lane's jump sprite in place of the man until jumpLand, delay
	/// seconds later.
	/// </summary>
	public void jumpMan() {
		score++;
		jumpingMan = currentMan;
		currentMan.SetActive (false);
		if (currentMan == upLeft) {
			jumpLeft.SetActive (true);
		} else if (currentMan == upMid) {
			jumpMid.SetActive (true);
		} else if (currentMan == upRight) {
			jumpRight.SetActive (true);
		}
		Invoke ("jumpLand", delay);
		// codDelay drops by 0.02 only while the result stays above 0.25, so from 1.25 it settles
		// after about 49 catches and never reaches 0.25.
		if (codDelay - subtractTime > lowestDelay) {
			codDelay -= subtractTime;
		}
	}
	public void jumpLand() {
		currentMan.SetActive (true);
		// A move begun before the catch may have landed since, so the jump sprite to hide is the
		// one of the lane that jumped.
		if (jumpingMan == upLeft) {
			jumpLeft.SetActive (false);
		} else if (jumpingMan == upMid) {
			jumpMid.SetActive (false);
		} else if (jumpingMan == upRight) {
			jumpRight.SetActive (false);
		}
	}
	/// <summary>
	/// Turns a tap into at most one lane step toward the tap's side. A tap at the man's own x, or
	/// beyond an edge lane he already stands in, still plays the move sound.
	/// </summary>
	public void prance(Vector3 target) {
		audioObject.GetComponent<AudioSource>().clip = audioObject.GetComponent<audioStuff> ().moveClip;
		audioObject.GetComponent<AudioSource> ().Play ();

		if (GoCard.activeSelf) {
			GoCard.SetActive (false);
		}
		if (!hasMoved) {
			hasMoved = true;
		}
		if (tut1.activeSelf) {
			tut1.SetActive (false);
			tut2.SetActive (false);
		}
			
		// No move starts while a jump animation is showing.
		if (!jumpLeft.activeSelf && !jumpMid.activeSelf && !jumpRight.activeSelf) {
			if (target.x < currentMan.transform.position.x && currentMan != upLeft) {
				if (currentMan == upRight) {
					nextMan = upMid;
				} else if (currentMan == upMid) {
					nextMan = upLeft;
				}
				duck ();
			} else if (target.x > currentMan.transform.position.x && currentMan != upRight) {
				if (currentMan == upLeft) {
					nextMan = upMid;
				} else if (currentMan == upMid) {
					nextMan = upRight;
				}
				duck ();
			}
		}
	}
	/// <summary>
	/// Shows the ducking sprite for the move to nextMan and lands the move through checkMan after
	/// delay seconds.
	/// </summary>
	public void duck() {
		// A tap back the other way before checkMan lands the first move hides that move's ducking
		// sprite, since only the last target's one is hidden on landing.
		if (nextMan == upLeft) {
			upMid.SetActive (false);
			downRight.SetActive (false);
			downLeft.SetActive (true);
		} else if (nextMan == upRight) {
			upMid.SetActive (false);
			downLeft.SetActive (false);
			downRight.SetActive (true);
		} else if (nextMan == upMid) {
			if (currentMan == upLeft) {
				upLeft.SetActive (false);
				downLeft.SetActive (true);
			} else if (currentMan == upRight) {
				upRight.SetActive (false);
				downRight.SetActive (true);
			}
		}
		Invoke ("checkMan", delay);
	}
	/// <summary>
	/// Shows the man in currentMan's lane and adds growl, which calls justDoIt when it finishes.
	/// </summary>
	public void letsGetItStartedInHere() {
		currentMan.SetActive (true);
		currentMan.AddComponent<growl> ();
		titleCard.SetActive (false);
	}
	/// <summary>
	/// Each piece is unpaused and stepped once now, and from then on schedules its own steps.
	/// </summary>
	public void justDoIt() {
		gameOn = true;
		Invoke ("killGo", 1f);
		for (int i = 0; i < cods.Length; i++) {
			cods [i].GetComponent<BerryFall> ().paused = false;
			cods [i].GetComponent<BerryFall> ().progress ();
		}
	}

	/// <summary>
	/// If no tap has come yet, shows the tutorial in the two side lanes.
	/// </summary>
	public void killGo() {
		if (GoCard.activeSelf) {
			GoCard.SetActive (false);
		}
		if (!hasMoved) {
			tut1.SetActive (true);
			tut2.SetActive (true);
		}
	}
	public void hideLogo() {
		logoCard.SetActive (false);
		audioObject.GetComponent<AudioSource>().clip = audioObject.GetComponent<audioStuff> ().songClip;
		audioObject.GetComponent<AudioSource> ().Play ();
	}

	/// <summary>
	/// Shows the score against the best one stored in PlayerPrefs. GetInt returns 0 for a missing
	/// key, so the first round saves any score above 0. A tie is not a new best.
	/// </summary>
	public void killMe() {
		scoreText.text = score.ToString ();
		if (score > PlayerPrefs.GetInt ("BestScore")) {
			PlayerPrefs.SetInt ("BestScore", score);
			newBest.SetActive (true);
		} else {
			newBest.SetActive (false);
		}
		bestText.text = (PlayerPrefs.GetInt ("BestScore", 0).ToString ());
		scoreCard.SetActive (true);
		System.GC.Collect ();
	}

	/// <summary>
	/// Restores the Start layout and difficulty, restacks and re-pauses the pieces, then calls
	/// letsGetItStartedInHere. It skips the logo timer and the tutorial placement, and shows the
	/// and card, which growl hides again.
	/// </summary>
	public void reset() {
		and.SetActive(true);
		GoCard.SetActive (false);
		dead = false;
		buffer = 0.5f;
		codDelay = 1.25f;
		subtractTime = 0.02f;
		lowestDelay = 0.25f;
		delay = 0.25f;
		sHeight = 2f * Camera.main.orthographicSize;
		sWidth = sHeight * Camera.main.aspect;
		floorY = (-sHeight / 2f) + .75f;
		upW = upMid.GetComponent<Renderer> ().bounds.size.x - .75f;
		downW = downLeft.GetComponent<Renderer> ().bounds.size.x;
		upMid.transform.position = new Vector3 (0, floorY, 0);
		upLeft.transform.position = new Vector3 (upMid.transform.position.x - upW, upMid.transform.position.y, 0);
		upRight.transform.position = new Vector3 (upMid.transform.position.x + upW, upMid.transform.position.y, 0);
		downLeft.transform.position = new Vector3 (upLeft.transform.position.x / 2f, floorY, 0);
		downRight.transform.position = new Vector3 (upRight.transform.position.x / 2f , floorY, 0);
		manHeight.transform.position = new Vector3 (0, floorY - (manHeight.GetComponent<Renderer> ().bounds.size.y * 2), 0);
		scoreCard.SetActive (false);

		score = 0;
		gameOn = false;

		//up guys
		currentMan = upMid;
		nextMan = currentMan;
		upMid.SetActive (false);
		upLeft.SetActive (false);
		upRight.SetActive (false);

		//down guys
		downLeft.SetActive (false);
		downRight.SetActive (false);

		//jumping guys
		jumpLeft.SetActive (false);
		jumpLeft.transform.position = upLeft.transform.position;
		jumpMid.SetActive (false);
		jumpMid.transform.position = upMid.transform.position;
		jumpRight.SetActive (false);
		jumpRight.transform.position = upRight.transform.position;

		//exploders
		explo1.transform.position = new Vector3 (upLeft.transform.position.x, upLeft.transform.position.y + (explo1.GetComponent<Renderer> ().bounds.size.y / 2f), 0);
		explo2.transform.position = new Vector3 (upMid.transform.position.x, upMid.transform.position.y + (explo1.GetComponent<Renderer> ().bounds.size.y / 2f), 0);
		explo3.transform.position = new Vector3 (upRight.transform.position.x, upRight.transform.position.y + (explo1.GetComponent<Renderer> ().bounds.size.y / 2f), 0);

		//skull crunch
		bones.transform.position = new Vector3 (upMid.transform.position.x, upMid.transform.position.y + bones.GetComponent<Renderer> ().bounds.size.y, 0);

		//cods
		codH = cods [0].GetComponent<Renderer> ().bounds.size.y;
		float height = (sHeight / 2f) + codH / 2f;
		float xPos = 0;
		for (int i = 0; i < cods.Length; i++) {
			float random = Random.Range (0, 100);
			int pos = 0;
			if (random < 33) {
				xPos = upLeft.transform.position.x;
				pos = 1;
			} else if (random >= 33 && random <=66) {
				xPos = upMid.transform.position.x;
				pos = 2;
			} else if (random > 66) {
				xPos = upRight.transform.position.x;
				pos = 3;
			}
			cods [i].transform.position = new Vector3 (xPos, height, 0);
			cods[i].GetComponent<BerryFall> ().setBerries (pos);
			// Paused again as at launch, so a step still due from the last round moves nothing.
			cods [i].GetComponent<BerryFall> ().paused = true;
			height += codH;
		}

		highestCod = cods [cods.Length - 1];
		letsGetItStartedInHere ();
	}
}
