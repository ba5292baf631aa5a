using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

// The life-saver state of a story level, kept while the level reloads after a death:
// the lives left, the time so far, and the coins and stickers already collected.
public static class LevelState {
	const int MaxLifes = 3;
	/// <summary>
	/// Reloaded coins are new objects, so they are matched by position within this distance.
	/// </summary>
	const float SameCoinDistance = 0.5f;

	static int _lifes = MaxLifes;
	static float _timer;
	static readonly List<Vector3> _coins = new List<Vector3>();
	static readonly List<string> _stickers = new List<string>();

	public static void Reset() {
		_lifes = MaxLifes;
		_timer = 0.0f;
		_coins.Clear();
		_stickers.Clear();
	}

	public static void DeductLife() {
		// This can go below zero. ApplyState resets at zero or less.
		_lifes--;
	}

	public static int GetLifes() {
		return _lifes;
	}

	public static void SetTimer(float timer) {
		_timer = timer;
	}

	public static void AddCoinCollected(Vector3 position) {
		_coins.Add(position);
	}

	public static void AddStickerCollected(string name) {
		// A name is kept once.
		if (!_stickers.Contains(name)) _stickers.Add(name);
	}

	public static List<string> GetStickersCollected() {
		// Returns the kept list itself, so a caller's changes alter the state.
		return _stickers;
	}

	// Puts the kept state back into the reloaded level: the timer, the coins already collected
	// (taken out of the level again and counted) and the lives left on the HUD.
	public static void ApplyState() {
		if (_lifes <= 0) Reset(); // no lives left: a retry starts afresh

		Level_Manager.Instance.Timer = _timer;

		foreach (Coins coin in Object.FindObjectsOfType<Coins>()) {
			foreach (Vector3 position in _coins) {
				if (Vector3.Distance(coin.transform.position, position) < SameCoinDistance) {
					coin.collected = true;
					coin.gameObject.SetActive(false);
					break;
				}
			}
		}
		// The count comes from the saved positions, not from the coins hidden above.
		Level_Manager.Instance.Coins = _coins.Count;

		UI_InGame hud = LevelUI.instance.uiInGame;
		hud.txtCoins.text = _coins.Count.ToString(CultureInfo.InvariantCulture);
		hud.uiLifes.gameObject.SetActive(true);
		hud.txtLifes.text = _lifes.ToString(CultureInfo.InvariantCulture);
	}
}
