// The start: reads typed commands, one a line, runs them on the scene and prints it after each.
using System;
using System.Globalization;

public static class Program {
	public static void Main () {
		Scene scene = new Scene ();
		string line;
		// ReadLine gives null only when input ends, which ends the loop and the program.
		while ((line = Console.ReadLine ()) != null) {
			string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
			// A blank or all-space line leaves no words, so the command is empty and falls through
			// to the unknown-command message.
			string command = words.Length > 0 ? words[0] : "";
			// Numbers parse in the invariant culture, so "0.5" is read and "0,5" is refused.
			if (command == "wait" && words.Length == 2 && Number (words[1], out float seconds)) {
				scene.Wait (seconds);
			} else if (command == "tap" && words.Length == 3 && Number (words[1], out float x) && Number (words[2], out float y)) {
				scene.Tap (x, y);
			} else if (command == "play" && words.Length == 1) {
				scene.Play ();
			} else if (command == "replay" && words.Length == 1) {
				scene.Replay ();
			} else {
				Console.WriteLine ("unknown command: " + line + " (wait S, tap X Y, play, replay)");
				// A refused line skips the printout below, and the scene is left untouched.
				continue;
			}
			Console.WriteLine (scene.Describe ());
		}
	}

	private static bool Number (string word, out float value) {
		return float.TryParse (word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}
}
