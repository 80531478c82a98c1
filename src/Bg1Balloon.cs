/*
 * Drifts the object between its start position and two points 3 units left or right and 1 down,
 * choosing each target at random, and pauses 3 seconds when hit by an object carrying a
 * TurdDataContainer.
 */
using UnityEngine;

public class Bg1Balloon : MonoBehaviour
{
	new Transform transform;

	Vector3[] positions;
	Vector3 startPos;
	Vector3 targetPos;

	float amt;

	void Awake()
	{
		transform = GetComponent<Transform>();
		positions = new Vector3[3];
	}

	void Start ()
	{ 
		positions[0] = transform.localPosition;
		positions[1] = transform.localPosition + Vector3.left * 3 + Vector3.down * 1;
		positions[2] = transform.localPosition + Vector3.right * 3 + Vector3.down * 1;

		findNextPointAndStartMoving();
	}

	void findNextPointAndStartMoving()
	{
		delay = 0;
		amt = 0;
		startPos = transform.localPosition;
		// The random target can be the point just reached, which makes the balloon hold still for
		// one 3-second leg, since amt gains one per 3 seconds.
		targetPos = positions[Random.Range(0, positions.Length)];
	}

	float delay;

	void Update()
	{
		if (delay > 0)
		{
			delay -= Time.deltaTime;
			return;
		}

		transform.localPosition = Vector3.Lerp(startPos, targetPos, amt);
		amt += Time.deltaTime / 3f;

		if (amt > 1)
		{
			findNextPointAndStartMoving();
		}


	}

	void OnCollisionEnter2D (Collision2D c)
	{
		if (c.gameObject.GetComponent<TurdDataContainer>())
		{
			delay = 3f;
		}
	}
}
