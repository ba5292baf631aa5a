using UnityEngine;

// Keeps a goat from running back: its own copy of the anti-cheat wall stands MaxDistance behind
// the furthest point the goat has reached, and follows it forward only.
public class CreateAntiCheats : MonoBehaviour {
	public GameObject TargetToSpawn; // the goat
	public float MaxDistance = 30.0f;
	public int AttachedPlayer;

	GameObject _wallPrefab;
	GameObject _wall;
	bool _placed;

	// CharacterFactory destroys the wall it hands over at the end of its Awake, so the copy is made here, as it is handed over.
	public GameObject AC_WallPrefab {
		get { return _wallPrefab; }
		set {
			_wallPrefab = value;
			if (_wall) Destroy(_wall);
			_wall = value ? (GameObject)Instantiate(value) : null;
			_placed = false;
		}
	}

	void LateUpdate() {
		if (!_wall || !TargetToSpawn) return;

		Vector3 goat = TargetToSpawn.transform.position;
		float z = goat.z - MaxDistance;
		if (_placed) z = Mathf.Max(z, _wall.transform.position.z);
		_wall.transform.position = new Vector3(goat.x, goat.y, z);
		_placed = true;
	}

	void OnDestroy() {
		if (_wall) Destroy(_wall);
	}
}
