using UnityEngine;

// A goat's speech bubble: shows a line beside the goat for some seconds, then hides it
// (not at all with speech bubbles switched off in the options).
public class Speech_Bubble : MonoBehaviour {
	public TextMesh text; // on a child that is shown and hidden; made if not set
	public Vector3 offset = new Vector3(1.5f, 3.0f, 0.0f); // above the goat, to its side

	float _hideTime = -1.0f;

	// The goat's bubble, made for it the first time.
	public static Speech_Bubble ForPlayer(PlayerController player) {
		Speech_Bubble bubble = player.GetComponentInChildren<Speech_Bubble>();
		if (bubble == null) {
			GameObject go = new GameObject("Speech Bubble");
			go.transform.parent = player.transform;
			go.transform.localPosition = Vector3.zero;
			bubble = go.AddComponent<Speech_Bubble>();
		}
		return bubble;
	}

	void Awake() {
		if (text == null) {
			GameObject go = new GameObject("Text");
			go.transform.parent = transform;
			text = go.AddComponent<TextMesh>();
			text.characterSize = 0.2f;
		}
		text.gameObject.SetActive(false);
	}

	public void ActivateSpeechBubble(string line, float seconds, bool rightSide) {
		if (!PlayerPrefsX.GetBool("SpeechBubblesEnabled", true)) return;

		text.transform.position = transform.position + new Vector3(rightSide ? offset.x : -offset.x, offset.y, offset.z);
		text.transform.rotation = Quaternion.identity;
		text.anchor = rightSide ? TextAnchor.LowerLeft : TextAnchor.LowerRight;
		text.text = line;
		text.gameObject.SetActive(true);
		_hideTime = Time.time + seconds;
	}

	void Update() {
		if (_hideTime >= 0.0f && Time.time >= _hideTime) {
			text.gameObject.SetActive(false);
			_hideTime = -1.0f;
		}
	}
}
