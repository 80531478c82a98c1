/*
 * Flies the object from right to left across the level, then jumps back to the right edge and
 * repeats, keeping its y and z. The right edge is 50 units past the rightmost EditorLevelObject,
 * and the left edge is 50 units before the slingshot.
 */
using UnityEngine;
using System.Collections;

public class Bg2Parrot : MonoBehaviour 
{
	LevelGameplayManager levelGameplayManager;

	float rightPos;
	float leftPos;
	float distanceNormalized;

	float duration = 15;

	void Start()
	{
		EditorLevelObject[] levelObjects = FindObjectsOfType<EditorLevelObject>();
		Vector3 max = levelObjects[0].transform.position;

		foreach(EditorLevelObject e in levelObjects)
		    if (e.transform.position.x > max.x) max = e.transform.position;

		rightPos = max.x + 50;

		leftPos = FindObjectOfType<SlingshotRef>().transform.position.x - 50;

		StartCoroutine(waitAndStart(0.1f));
	}

	IEnumerator waitAndStart(float time)
	{
		yield return new WaitForSeconds(time);
		startMoving();
	}

	void startMoving()
	{
		// Each crossing takes a random 12 to 18 seconds, as distanceNormalized gains
		// deltaTime/duration each frame.
		duration = Random.Range(12f, 18f);

		Vector3 r = transform.position;
		r.x = rightPos;
		transform.position = r;

		distanceNormalized = 0;
	}

	void Update()
	{
		distanceNormalized += Time.deltaTime / duration;


		Vector3 r = transform.position;
		r.x = rightPos;

		Vector3 l = transform.position;
		l.x = leftPos;

		Vector3 p = Vector3.Lerp(r, l, distanceNormalized);

		transform.position = p;

		if (distanceNormalized > 1)
			startMoving();
	}
}
