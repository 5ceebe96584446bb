// The host's part, not the game: builds in code the scene that Unity's editor would hold, wired as
// the scripts expect, and runs its frames. The art is a blank placeholder: a sprite's size.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every object it builds is recorded in creation order, so the indexer and Describe both walk that
/// order.
/// </summary>
public class Scene {
	/// <summary>
	/// At 60 frames a second, Wait(1) runs 60 frames.
	/// </summary>
	public const float FrameSeconds = 1f / 60f;
	public readonly Setup setup;
	private readonly List<GameObject> objects = new List<GameObject> ();

	public Scene () {
		// Clearing first lets each new Scene, such as one for each test, start with no objects and
		// no pending Invokes, and with the game time at zero.
		PlayerLoop.Clear ();
		GameObject scripts = Make ("SCRIPTS", null);
		setup = scripts.AddComponent<Setup> ();
		GameObject audio = Make ("AUDIO", null);
		audio.AddComponent<AudioSource> ();
		audioStuff clips = audio.AddComponent<audioStuff> ();
		// The clip names are what AudioSource.Play prints, as in "sound: go".
		clips.songClip = new AudioClip { name = "song" };
		clips.growlClip = new AudioClip { name = "growl" };
		clips.goClip = new AudioClip { name = "go" };
		clips.moveClip = new AudioClip { name = "move" };
		clips.crunchClip = new AudioClip { name = "crunch" };
		clips.dieClip = new AudioClip { name = "die" };
		Camera camera = Make ("Camera", null).AddComponent<Camera> ();
		camera.orthographicSize = 5;
		// With orthographicSize 5, the view is 10 units high and 10 × 540 / 960 = 5.625 units
		// wide, centred on the origin, so pixel x 10 lands near world x −2.71 and pixel x 530 near
		// +2.71.
		camera.pixelWidth = 540;
		camera.pixelHeight = 960;

		setup.audioObject = audio;
		setup.manHeight = Sprite ("manHeight", 3, 3, null);
		setup.upLeft = Sprite ("up1", 3, 3, null);
		setup.upMid = Sprite ("up2", 3, 3, null);
		setup.upRight = Sprite ("up3", 3, 3, null);
		setup.jumpLeft = Sprite ("jump1", 3, 3, null);
		setup.jumpMid = Sprite ("jump2", 3, 3, null);
		setup.jumpRight = Sprite ("jump3", 3, 3, null);
		setup.downLeft = Sprite ("downLeft", 3, 3, null);
		setup.downRight = Sprite ("downRight", 3, 3, null);
		setup.titleCard = Sprite ("titleCard", 6, 10, null);
		// As a child of the title card, the button is active only while the card is.
		Sprite ("playButton", 2, 1, setup.titleCard).AddComponent<throb> ();
		setup.logoCard = Sprite ("logoCard", 6, 10, null);
		setup.and = Sprite ("and", 2, 1, null);
		setup.GoCard = Sprite ("GoCard", 4, 2, null);
		setup.scoreCard = Sprite ("scoreCard", 6, 6, null);
		// The score and best texts and the new-best badge hang under the score card, so they show
		// and hide with it.
		setup.scoreText = Make ("scoreText", setup.scoreCard).AddComponent<Text> ();
		setup.bestText = Make ("bestText", setup.scoreCard).AddComponent<Text> ();
		setup.newBest = Sprite ("newBest", 2, 1, setup.scoreCard);
		setup.whiteText = Make ("whiteText", null).AddComponent<Text> ();
		setup.shadowText = Make ("shadowText", null).AddComponent<Text> ();
		setup.tut1 = Sprite ("tut1", 1, 1, null);
		setup.tut2 = Sprite ("tut2", 1, 1, null);
		setup.bones = Sprite ("bones", 1, 1, null);
		setup.bones.AddComponent<BerryFlyAway> ();
		// Inactive objects are not started by the player loop, so scripts on these objects run
		// Start only when the game first shows them.
		setup.bones.SetActive (false);
		setup.explo1 = Sprite ("explo1", 1, 1, null);
		setup.explo2 = Sprite ("explo2", 1, 1, null);
		setup.explo3 = Sprite ("explo3", 1, 1, null);
		setup.explo1.SetActive (false);
		setup.explo2.SetActive (false);
		setup.explo3.SetActive (false);

		setup.cods = new GameObject[6];
		for (int i = 0; i < setup.cods.Length; i++) {
			// The same object goes into setup.cods and is wired below, so the scripts and the
			// scene share it.
			GameObject cod = setup.cods[i] = Sprite ("cod" + (i + 1), 1, 1, null);
			BerryFall fall = cod.AddComponent<BerryFall> ();
			fall.man1 = setup.upLeft;
			fall.man2 = setup.upMid;
			fall.man3 = setup.upRight;
			fall.jump1 = setup.jumpLeft;
			fall.jump2 = setup.jumpMid;
			fall.jump3 = setup.jumpRight;
			fall.scriptObject = scripts;
			fall.audioObject = audio;
			fall.bones = setup.bones;
			fall.explo1 = setup.explo1;
			fall.explo2 = setup.explo2;
			fall.explo3 = setup.explo3;
			// Each fruit's two extra sprites are children of it, so they keep their offset and
			// fall with it.
			fall.strawb1 = Sprite ("berry" + (i + 1) + "a", 1, 1, cod);
			fall.strawb2 = Sprite ("berry" + (i + 1) + "b", 1, 1, cod);
		}
		// The scene opens with its first frame, where the scripts start, before any button.
		PlayerLoop.Frame (FrameSeconds);
	}

	public GameObject this[string name] {
		// First throws when no object has the name, and a repeated name gives the earliest one
		// made.
		get { return objects.First (o => o.name == name); }
	}

	public void Wait (float seconds) {
		// The time is rounded to whole frames: 0.3 s gives 18 frames, and anything under half a
		// frame, or negative, runs none.
		for (int frames = (int)Math.Round (seconds / FrameSeconds); frames > 0; frames--) {
			PlayerLoop.Frame (FrameSeconds);
		}
	}

	/// <summary>A click at pixel x, y, seen in one frame.</summary>
	public void Tap (float x, float y) {
		// The click lasts only this one frame, because each frame ends by releasing it.
		Input.Click (x, y);
		PlayerLoop.Frame (FrameSeconds);
	}

	/// <summary>The title card's play button, once the logo no longer covers it.</summary>
	public void Play () {
		// Otherwise nothing happens, as with a button not on screen.
		if (setup.titleCard.activeInHierarchy && !setup.logoCard.activeInHierarchy) {
			setup.letsGetItStartedInHere ();
		}
	}

	/// <summary>The score card's button.</summary>
	public void Replay () {
		// Outside the score card, the button does nothing, like an unseen button.
		if (setup.scoreCard.activeInHierarchy) {
			setup.reset ();
		}
	}

	/// <summary>The game time, each shown sprite as name(x, y) and each shown text.</summary>
	public string Describe () {
		// The time comes first, with two decimals, so a reader can drop it at the first space.
		List<string> parts = new List<string> { Time.time.ToString ("0.00", CultureInfo.InvariantCulture) };
		foreach (GameObject o in objects.Where (o => o.activeInHierarchy)) {
			// Only sprites print a position, and only text objects print their words, so SCRIPTS,
			// AUDIO and Camera never appear.
			if (o.GetComponent<Renderer> () != null) {
				parts.Add (string.Format (CultureInfo.InvariantCulture, "{0}({1:0.00}, {2:0.00})", o.name, o.transform.position.x, o.transform.position.y));
			}
			Text text = o.GetComponent<Text> ();
			if (text != null) {
				parts.Add (o.name + " \"" + text.text + "\"");
			}
		}
		return string.Join (" ", parts);
	}

	private GameObject Make (string name, GameObject parent) {
		GameObject made = new GameObject (name);
		// The parent is set through Transform.parent, which keeps the world position, so a new
		// object stays at the origin.
		made.transform.parent = parent == null ? null : parent.transform;
		objects.Add (made);
		return made;
	}

	private GameObject Sprite (string name, float width, float height, GameObject parent) {
		GameObject sprite = Make (name, parent);
		// Width and height become the sprite size that Renderer.bounds scales by localScale.
		sprite.AddComponent<Renderer> ().spriteSize = new Vector3 (width, height, 0);
		return sprite;
	}
}
