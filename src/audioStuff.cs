using UnityEngine;

/// <summary>
/// Holds the clips that other scripts assign to the shared AudioSource before each Play.
/// </summary>
public class audioStuff : MonoBehaviour {
	public AudioClip songClip;
	public AudioClip growlClip;
	public AudioClip goClip;
	public AudioClip moveClip;
	public AudioClip crunchClip;
	public AudioClip dieClip;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
