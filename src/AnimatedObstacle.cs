/*
 * Plays the Animator clips in animations one after another, holding each for its time in seconds
 * and wrapping back to the first.
 */
using UnityEngine;

public class AnimatedObstacle : MonoBehaviour 
{
	public ObstacleAnimationDuration[] animations;

	Animator animator;

	int animationIndex;
	ObstacleAnimationDuration currentAnimation;
	float time;

	void Start () 
	{
		animator = GetComponent<Animator>();
		// Starting past the end makes the first nextAnimation call wrap to index 0, so the first
		// entry plays first; animations needs at least one entry.
		animationIndex = animations.Length;

		nextAnimation();
	}

	void Update () 
	{
		time += Time.deltaTime;

		if (time > currentAnimation.time)
			nextAnimation();
	}

	void nextAnimation()
	{
		time = 0;
		animationIndex ++;
		if (animationIndex >= animations.Length) 
			animationIndex = 0;
		
		currentAnimation = animations[animationIndex];
		animator.Play( Animator.StringToHash(currentAnimation.clip.name) );

	}


}
