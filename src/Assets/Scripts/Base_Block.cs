using UnityEngine;
using System.Collections;

/// <summary>
/// A tile of the track. A normal tile can fall some time after a goat stands on it; a trap tile
/// (jump over / slide under) falls once cleared in survival mode. Pooled tiles (survival segments)
/// are put back in place with ResetPosition.
/// </summary>
public class Base_Block : MonoBehaviour
{
	public enum e_Block_Type { NORMAL, JUMP_TRAP, SLIDE_TRAP }

	/// <summary>
	/// The material's enum name is appended to this path to find the texture.
	/// </summary>
	private const string TEXTURE_PATH = "Art Assets/Environment/StartingPlatform/Starting Platform_";
	private const float FALL_DURATION = 2f;
	private const float FALL_ACCELERATION = 20f;

	public e_Block_Type Block_Type;
	public e_BlockMaterial OriginalMaterial;  // the tile's own material, as placed in its segment
	public bool DoFall;
	public float DelayToFall = 2f;  // seconds between a goat standing on it and its fall
	public float CoinHeight = 2f;

	private Vector3 _startLocalPos;
	private bool _falling;

	public Vector2 Grid_Position { get; private set; }

	void Awake()
	{
		// Taken once in Awake, so ResetPosition puts the tile back where it was placed, even after
		// a fall moved it.
		_startLocalPos = transform.localPosition;
	}

	void OnCollisionEnter(Collision col)
	{
		// Only goats start a fall. Later hits are ignored while the tile is already falling.
		if (DoFall && col.gameObject.GetComponent<PlayerController>() != null)
		{
			FallAndDestroy(true);
		}
	}

	public void SetGrid_Position(Vector2 gridPosition)
	{
		Grid_Position = gridPosition;
	}

	/// <summary>Gives the tile the look of the chosen block theme.</summary>
	public void SetBlockType(e_BlockMaterial material)
	{
		Texture2D texture = Resources.Load<Texture2D>(TEXTURE_PATH + material);
		Renderer r = GetComponentInChildren<Renderer>();
		// A missing texture or renderer leaves the tile's look unchanged.
		if (texture != null && r != null)
		{
			r.material.mainTexture = texture;
		}
	}

	/// <summary>Puts the tile back where it was placed in its segment, no longer falling.</summary>
	public void ResetPosition()
	{
		// This also cancels a fall still waiting out its delay, so a reset tile does not drop
		// later.
		StopAllCoroutines();
		_falling = false;
		transform.localPosition = _startLocalPos;
	}

	/// <summary>Drops the tile (after DelayToFall if afterDelay) and then takes it out of the level.</summary>
	public void FallAndDestroy(bool afterDelay)
	{
		// A tile falls only once until ResetPosition clears the flag.
		if (_falling)
			return;
		_falling = true;
		StartCoroutine(Fall(afterDelay ? DelayToFall : 0));
	}

	private IEnumerator Fall(float delay)
	{
		if (delay > 0)
		{
			yield return new WaitForSeconds(delay);
		}
		float speed = 0, t = 0;
		while (t < FALL_DURATION)
		{
			// Speed grows by 20 per second. After the 2 s fall it reaches 40, about 40 units
			// covered.
			speed += FALL_ACCELERATION * Time.deltaTime;
			transform.position += Vector3.down * (speed * Time.deltaTime);
			t += Time.deltaTime;
			yield return null;
		}
		_falling = false;
		if (GetComponentInParent<SegmentSubManager>() != null)
		{
			gameObject.SetActive(false);  // pooled with its segment, which resets it
		}
		else
		{
			Destroy(gameObject);
		}
	}

	/// <summary>Takes the tile away, e.g. when a trap takes its place.</summary>
	public void Disappear()
	{
		gameObject.SetActive(false);
	}

	/// <summary>Puts a coin (ItemFactory's) on top of the tile.</summary>
	public void CreateCoin()
	{
		ItemFactory factory = GetComponentInParent<ItemFactory>();
		if (factory != null)
		{
			factory.createCoin(transform.position + Vector3.up * CoinHeight);
		}
	}
}
