using System.Collections;
using UnityEngine;

// Takes a collected coin out of the level: it flies up, shrinking, and is then put away.
public static class FlyingCollectiblesCam {
	const float Duration = 0.5f;
	const float Height = 3.0f;

	public static void Fly(Coins coin) {
		coin.StartCoroutine(DoFly(coin.transform));
	}

	static IEnumerator DoFly(Transform coin) {
		Vector3 start = coin.position;
		Vector3 scale = coin.localScale;
		for (float t = 0.0f; t < Duration; t += Time.deltaTime) {
			coin.position = start + Vector3.up * (Height * t / Duration);
			coin.localScale = scale * (1.0f - t / Duration);
			yield return null;
		}
		coin.gameObject.SetActive(false);
	}
}
