/*
 * Lets the player knock flower chunks loose by tapping the flower's collider. Each tap releases
 * the chunk at flowerChunkLeft and counts down. Once the count drops below zero, Update plays a
 * voice line and sets isFinished, which callers poll.
 */
using UnityEngine;

public class Flower : MonoBehaviour
{
	public Transform Parent;

	public GameObject[] flowerChunk;

	public int flowerChunkLeft;

	private bool _canTouch;

	public bool isFinished;

	public BoxCollider2D col;

	public Transform[] needMoveOut;

	public void OnTouchFlower()
	{
		// Chunks drop from the highest index down; with flowerChunkLeft at 2, taps release chunks
		// 2, 1 and then 0, leaving the count at -1.
		if (flowerChunkLeft >= 0)
		{
			AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1f, 0f);
			flowerChunk[flowerChunkLeft].transform.position = new Vector3(flowerChunk[flowerChunkLeft].transform.position.x, flowerChunk[flowerChunkLeft].transform.position.y - 1.1f, flowerChunk[flowerChunkLeft].transform.position.z);
			// The collider and the Rigidbody2D make the chunk fall as a physics body.
			flowerChunk[flowerChunkLeft].GetComponent<PolygonCollider2D>().enabled = true;
			flowerChunk[flowerChunkLeft].AddComponent<Rigidbody2D>();
			flowerChunk[flowerChunkLeft].transform.localScale = new Vector3(0.35f, 0.35f, 0.35f);
			if (Parent)
			{
				flowerChunk[flowerChunkLeft].transform.SetParent(Parent);
			}
			flowerChunkLeft--;
		}
	}

	private void Start()
	{
		_canTouch = true;
		foreach (GameObject chunk in flowerChunk)
		{
			// Colliders start off so the chunks stay still until they are tapped.
			chunk.GetComponent<PolygonCollider2D>().enabled = false;
		}
	}

	private void Update()
	{
		if (_canTouch && Input.GetMouseButtonDown(0))
		{
			// A zero-direction raycast tests only the tapped point.
			RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
			if (hit.collider && hit.collider == col)
			{
				OnTouchFlower();
			}
		}
		if (flowerChunkLeft < 0 && !isFinished)
		{
			AudioManager.Instance.PlaySoundEffect("VO/Great", 1f, 0f);
			isFinished = true;
		}
	}
}
