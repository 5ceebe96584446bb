// Each job of the game, driven as a player drives it through the host's part: frames, clicks at
// pixels and the two buttons; then the rules that the jobs rest on.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// xUnit builds a fresh instance for each test, so each one gets its own Scene, console capture and
/// prefs file; parallel runs are off because the player loop and Console are shared statics.
/// </summary>
public class GameTests : IDisposable {
	/// <summary>
	/// These are the three lane x positions, compared exactly, so the game must lay things out on
	/// these very floats.
	/// </summary>
	private static readonly float[] lanes = { -2.25f, 0f, 2.25f };
	private readonly StringWriter output = new StringWriter ();
	private readonly TextWriter console = Console.Out;
	/// <summary>
	/// A unique temp file keeps a best score saved in one test out of the next.
	/// </summary>
	private readonly string prefs = Path.Combine (Path.GetTempPath (), Guid.NewGuid () + ".txt");
	private readonly Scene scene;

	public GameTests () {
		// This is set before the Scene is built, because its constructor already runs the first
		// frame and the scripts' Start.
		PlayerPrefs.path = prefs;
		Console.SetOut (output);
		scene = new Scene ();
	}

	public void Dispose () {
		Console.SetOut (console);
		// File.Delete does not throw when the round never saved a file.
		File.Delete (prefs);
	}

	private bool Shows (string name) {
		return scene[name].activeInHierarchy;
	}

	private Vector3 At (string name) {
		return scene[name].transform.position;
	}

	private string Text (string name) {
		return scene[name].GetComponent<Text> ().text;
	}

	private float[] Creatures () {
		return new[] { At ("up1").x, At ("up2").x, At ("up3").x };
	}

	/// <summary>What the host prints, less the game time.</summary>
	private string Screen () {
		string line = scene.Describe ();
		// The cut keeps the leading space and drops the time, so screens taken seconds apart can
		// be compared.
		return line.Substring (line.IndexOf (' '));
	}

	private GameObject Lowest () {
		// The lowest fruit is the next to reach the creatures' row.
		return scene.setup.cods.OrderBy (c => c.transform.position.y).First ();
	}

	/// <summary>Runs frames until the text is printed, checking each frame; returns what came since.</summary>
	private string WaitFor (string text, Action eachFrame = null) {
		// Only output after this offset is searched, so earlier sounds don't count.
		int mark = output.ToString ().Length;
		// The limit is 60 × 20 = 1200 frames, or 20 s of game time; if the text never comes, the
		// assert below fails.
		for (int frame = 0; frame < 60 * 20 && output.ToString ().IndexOf (text, mark) < 0; frame++) {
			scene.Wait (Scene.FrameSeconds);
			eachFrame?.Invoke ();
		}
		Assert.Contains (text, output.ToString ().Substring (mark));
		return output.ToString ().Substring (mark);
	}

	private void StartRound () {
		// At 2.9 s the logo still covers the title and at 3.1 s it is gone, and Play is ignored
		// until then.
		scene.Wait (3.1f);
		scene.Play ();
		WaitFor ("sound: go");
	}

	/// <summary>Taps until the creature stands in the lowest fruit's lane, or in another one.</summary>
	private void Steer (bool toFruit) {
		// The target is read once, so a fruit that lands meanwhile does not change it.
		float fruit = Lowest ().transform.position.x;
		for (int taps = 0; taps < 4; taps++) {
			scene.Wait (0.3f);
			float man = scene.setup.currentMan.transform.position.x;
			// For example, with the fruit at 0 and the creature at 0, a miss heads for 2.25; with
			// the fruit at 0 and the creature at −2.25, the creature stays.
			float lane = toFruit ? fruit : man != fruit ? man : fruit == 0 ? lanes[2] : 0;
			if (lane == man) {
				return;
			}
			// Pixel 10 is the left edge and 530 the right, at mid-height; each tap waits 0.3 s
			// first, so the previous move has landed, and four tries cover two lanes with room to
			// spare.
			scene.Tap (lane < man ? 10 : 530, 480);
		}
	}

	private void AssertDecoys () {
		foreach (GameObject cod in scene.setup.cods) {
			BerryFall fall = cod.GetComponent<BerryFall> ();
			Vector3 a = fall.strawb1.transform.position, b = fall.strawb2.transform.position;
			// A fruit and its two decoys fill the three lanes in some order, at one height.
			Assert.Equal (lanes, new[] { cod.transform.position.x, a.x, b.x }.OrderBy (x => x));
			Assert.Equal (cod.transform.position.y, a.y);
			Assert.Equal (cod.transform.position.y, b.y);
		}
	}

	[Fact]
	public void LaunchLaysOutTheLanesAndFruitShowsTheLogoThenPlaysTheSong () {
		scene.Wait (2.9f);
		Assert.Equal (lanes, Creatures ());
		Assert.Equal (-4.25f, At ("up2").y);
		Assert.All (new[] { "up1", "up2", "up3", "GoCard", "scoreCard", "tut1", "tut2", "bones", "explo2" }, n => Assert.False (Shows (n)));
		Assert.True (Shows ("logoCard") && Shows ("titleCard"));
		// The six fruits stack one unit apart, starting at 5.5.
		Assert.Equal (new[] { 5.5f, 6.5f, 7.5f, 8.5f, 9.5f, 10.5f }, scene.setup.cods.Select (c => c.transform.position.y));
		AssertDecoys ();
		// Nothing sounds before 3 s have passed.
		Assert.Equal ("", output.ToString ());
		scene.Wait (0.2f);
		Assert.False (Shows ("logoCard"));
		Assert.Equal ("sound: song", output.ToString ().Trim ());
	}

	[Fact]
	public void PlayGrowlsBackToTheExactSizeThenGoesAndShowsTheHints () {
		scene.Play ();
		Assert.True (Shows ("titleCard"));
		scene.Wait (3.1f);
		scene.Play ();
		Assert.False (Shows ("titleCard"));
		Assert.True (Shows ("up2"));
		float largest = 0;
		// The largest scale is sampled once a frame while waiting for the go.
		string said = WaitFor ("sound: go", () => largest = Math.Max (largest, scene["up2"].transform.localScale.x));
		Assert.Equal ("sound: growl\nsound: go", said.Trim ().Replace ("\r", ""));
		// A frame can miss the exact peak of 1.5, hence the lower bound.
		Assert.InRange (largest, 1.445f, 1.5f);
		Assert.Equal (new Vector3 (1, 1, 1), scene["up2"].transform.localScale);
		Assert.True (Shows ("GoCard"));
		Assert.False (Shows ("and"));
		// By the go, the stack has moved down one unit, to 4.5.
		Assert.Equal (4.5f, Lowest ().transform.position.y);
		scene.Wait (1.05f);
		Assert.False (Shows ("GoCard"));
		Assert.True (Shows ("tut1") && Shows ("tut2"));
	}

	[Fact]
	public void TapBesideTheCreatureMovesItOneLaneThatWay () {
		StartRound ();
		float go = Time.time;
		scene.Wait (1.05f);
		scene.Tap (530, 480);
		// Only the last printed line is checked, which is the move sound.
		Assert.Equal ("sound: move", output.ToString ().Trim ().Split ('\n').Last ().Trim ());
		Assert.False (Shows ("tut1") || Shows ("tut2") || Shows ("up2"));
		Assert.True (Shows ("downRight"));
		// 1.125 is halfway between lanes 0 and 2.25: mid-move.
		Assert.Equal (1.125f, At ("downRight").x);
		scene.Wait (0.2f);
		Assert.False (Shows ("up3"));
		scene.Wait (0.1f);
		Assert.True (Shows ("up3"));
		Assert.False (Shows ("downRight"));
		scene.Tap (10, 480);
		scene.Wait (0.3f);
		Assert.True (Shows ("up2"));
		Assert.False (Shows ("up1") || Shows ("up3") || Shows ("downRight"));
		// Turning back before the move lands: the creature stands where the last tap sent it, alone.
		scene.Tap (10, 480);
		scene.Tap (530, 480);
		scene.Wait (0.3f);
		Assert.Equal (new[] { "up3" }, new[] { "up1", "up2", "up3", "downLeft", "downRight" }.Where (Shows));
		// The first fruit is decided 8.75 s after the go; leaving its lane just before, the jump ends there.
		Steer (true);
		// The decision is at the go plus 8.75 s, so this stops 0.15 s short of it.
		scene.Wait (go + 8.6f - Time.time);
		// From lane 1 the only way out is right; from the others, left.
		scene.Tap (scene.setup.currentMan == scene["up1"] ? 530 : 10, 480);
		WaitFor ("sound: crunch");
		scene.Wait (0.3f);
		Assert.Equal (new[] { scene.setup.currentMan.name }, new[] { "up1", "up2", "up3", "jump1", "jump2", "jump3" }.Where (Shows));
		scene.Tap (scene.setup.currentMan == scene["up1"] ? 530 : 10, 480);
		Assert.True (Shows ("downLeft") || Shows ("downRight"));
	}

	[Fact]
	public void FruitReachingTheCreaturesLaneIsEaten () {
		StartRound ();
		Steer (true);
		GameObject fruit = Lowest ();
		int lane = Array.IndexOf (lanes, fruit.transform.position.x) + 1;
		WaitFor ("sound: crunch");
		Assert.True (Shows ("jump" + lane));
		Assert.False (Shows ("up" + lane));
		Assert.Equal (new[] { 1, 2, 3 }.Select (n => n != lane), new[] { 1, 2, 3 }.Select (n => Shows ("explo" + n)));
		// One catch shortens the step from 1.25 to 1.23, checked to four decimals.
		Assert.Equal (1.23f, scene.setup.codDelay, 4);
		// The eaten fruit goes back to the top of the stack.
		Assert.Equal (scene.setup.cods.Max (c => c.transform.position.y), fruit.transform.position.y);
		Assert.Equal (new Vector3 (lanes[lane - 1], -3.25f, 0), At ("bones"));
		float highest = -9, lowest = 9;
		Quaternion turn = default;
		// 45 frames are 0.75 s; frame 17 ends 18 frames, or 0.3 s, in.
		for (int frame = 0; frame < 45; frame++) {
			if (Shows ("bones")) {
				highest = Math.Max (highest, At ("bones").y);
				lowest = Math.Min (lowest, At ("bones").y);
				turn = scene["bones"].transform.rotation;
			}
			scene.Wait (Scene.FrameSeconds);
			if (frame == 17) {
				Assert.False (Shows ("explo1") || Shows ("explo2") || Shows ("explo3") || Shows ("jump" + lane));
				Assert.True (Shows ("up" + lane));
			}
		}
		Assert.False (Shows ("bones"));
		Assert.InRange (highest, -1.3f, -1.25f);
		Assert.InRange (lowest, -5.25f, -5f);
		// An AngleAxis turn keeps sin(angle / 2) in z, so |z| near 1 means about half a turn
		// around the z axis.
		Assert.InRange (Math.Abs (turn.z), 0.99f, 1f);
	}

	[Fact]
	public void MissEndsTheRoundWithTheScoreCardAndANewBest () {
		StartRound ();
		Steer (true);
		WaitFor ("sound: crunch");
		Steer (false);
		string said = WaitFor ("sound: die");
		Assert.Contains ("!!!!!!!DEAD!!!!!!!", said);
		Assert.True (Shows ("scoreCard") && Shows ("newBest"));
		Assert.Equal ("1", Text ("scoreText"));
		Assert.Equal ("1", Text ("bestText"));
		scene.Wait (2f);
		string still = Screen ();
		int mark = output.ToString ().Length;
		// After death, a tap and 5 s change neither the screen nor the printed output.
		scene.Tap (10, 480);
		scene.Wait (5f);
		Assert.Equal (still, Screen ());
		Assert.Equal ("", output.ToString ().Substring (mark));
		// The last value after "=" is the saved best.
		Assert.Equal ("1", File.ReadAllText (prefs).Trim ().Split ('=').Last ());
	}

	[Fact]
	public void ReplayLaysOutAgainAndStartsARoundAsAtFirst () {
		// The creature's size is taken before the growl, to check that the replay's growl returns
		// to it.
		Vector3 size = scene["up2"].transform.localScale;
		StartRound ();
		Steer (true);
		WaitFor ("sound: crunch");
		Steer (false);
		WaitFor ("sound: die");
		scene.Replay ();
		Assert.False (Shows ("scoreCard"));
		Assert.True (Shows ("and") && Shows ("up2"));
		Assert.Equal (lanes, Creatures ());
		Assert.Equal (new[] { 5.5f, 6.5f, 7.5f, 8.5f, 9.5f, 10.5f }, scene.setup.cods.Select (c => c.transform.position.y));
		AssertDecoys ();
		Assert.Equal (1.25f, scene.setup.codDelay);
		Assert.Equal ("sound: growl\nsound: go", WaitFor ("sound: go").Trim ().Replace ("\r", ""));
		Assert.Equal (size, scene["up2"].transform.localScale);
		// After the go, the six fruits again stand at 4.5 to 9.5 in some order.
		Assert.Equal (new[] { 4.5f, 5.5f, 6.5f, 7.5f, 8.5f, 9.5f }, scene.setup.cods.Select (c => c.transform.position.y).OrderBy (y => y));
		Steer (false);
		WaitFor ("sound: die");
		Assert.Equal ("0", Text ("scoreText"));
		scene.Replay ();
		Assert.Equal (lanes, Creatures ());
	}

	[Fact]
	public void TitleButtonPulsesEndlesslyHalfAUnitEachWay () {
		// Two windows of 240 frames, or 4 s each, show that the pulse doesn't stop.
		for (int second = 0; second < 8; second += 4) {
			float least = 9, most = 0;
			for (int frame = 0; frame < 240; frame++) {
				scene.Wait (Scene.FrameSeconds);
				least = Math.Min (least, scene["playButton"].transform.localScale.x);
				most = Math.Max (most, scene["playButton"].transform.localScale.x);
			}
			Assert.InRange (least, 0.5f, 0.555f);
			Assert.InRange (most, 1.445f, 1.5f);
		}
	}

	[Fact]
	public void TapsPastAnEdgeDuringAJumpOrOutsideARoundMoveNothing () {
		scene.Tap (10, 480);
		scene.Wait (0.3f);
		Assert.Equal ("", output.ToString ());
		Assert.False (Shows ("downLeft") || Shows ("up1"));
		StartRound ();
		// From the middle lane, the first left tap reaches lane 1 and the second, past the edge,
		// does nothing.
		scene.Tap (10, 480);
		scene.Wait (0.3f);
		scene.Tap (10, 480);
		scene.Wait (0.3f);
		Assert.True (Shows ("up1"));
		Assert.False (Shows ("downLeft") || Shows ("up2"));
		Steer (true);
		WaitFor ("sound: crunch");
		GameObject jumped = scene.setup.currentMan;
		scene.Tap (jumped == scene["up1"] ? 530 : 10, 480);
		scene.Wait (0.3f);
		Assert.Same (jumped, scene.setup.currentMan);
		Assert.True (Shows (jumped.name));
		Assert.False (Shows ("downLeft") || Shows ("downRight"));
	}

	[Fact]
	public void EachCatchShortensTheStepBy002AndItStopsAbove025 () {
		// jumpMan is called straight, with no round, so only the step length is tested.
		scene.setup.jumpMan ();
		Assert.Equal (1.23f, scene.setup.codDelay, 4);
		// Sixty catches at 0.02 each would take 1.25 down to 0.05, so the floor must stop it
		// first.
		for (int catches = 1; catches < 60; catches++) {
			scene.setup.jumpMan ();
		}
		float least = scene.setup.codDelay;
		scene.setup.jumpMan ();
		Assert.Equal (least, scene.setup.codDelay);
		// The floor is expected to stay just above 0.25, never at it.
		Assert.InRange (least, 0.2500001f, 0.27f);
	}

	[Fact]
	public void ALowerScoreThanTheStoredBestShowsNoNewBestAndKeepsIt () {
		// A stored best of 3 is written before the round, so the 0 scored cannot beat it.
		PlayerPrefs.SetInt ("BestScore", 3);
		StartRound ();
		Steer (false);
		WaitFor ("sound: die");
		Assert.Equal ("0", Text ("scoreText"));
		Assert.Equal ("3", Text ("bestText"));
		Assert.False (Shows ("newBest"));
		Assert.Equal (3, PlayerPrefs.GetInt ("BestScore"));
	}

	[Fact]
	public void DecoysStandInTheOtherLanesAndFallWithTheirFruit () {
		StartRound ();
		for (int catches = 0; catches < 3; catches++) {
			Steer (true);
			WaitFor ("sound: crunch", AssertDecoys);
		}
	}
}
