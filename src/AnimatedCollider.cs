using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Keeps one PolygonCollider2D per entry in allImages and enables only the one matching the
/// displayed sprite.
/// </summary>
public class AnimatedCollider : MonoBehaviour {

	public Sprite[] allImages; //Put the sprites into this list in addition to the animated sprite sheet! 					

	private PolygonCollider2D[] colliders; //The created colliders for each sprite
	private SpriteRenderer spriteRenderer; //This game objects spriteRenderer

	private Sprite currentSprite; //Declaring the current sprite, to check for a change

	void Awake() {
		
		spriteRenderer = GetComponent<SpriteRenderer>(); //Setting the sprite renderer
		colliders = new PolygonCollider2D[0]; //Initializing the array to datafill it with colliders based on the allImages size

		CreateColliders(); //Calling the method that fills the colliders array
	}

	//This method creates all the colliders based on sprite images
	void CreateColliders() {
			
		//Disabling the animator, so i can rapidfire the sprite from the array
		GetComponent<Animator>().enabled = false;
		List<PolygonCollider2D> createdColliders = new List<PolygonCollider2D>(); //Initialzing a collider list, because it handles creation easier than an array
		for (int i = 0; i < allImages.Length; i++) {//Loops over all the sprites
			
			// The sprite must be set before adding the collider, since a new PolygonCollider2D
			// takes its outline from the current sprite.
			spriteRenderer.sprite = allImages[i]; //renderer.sprite a different sprite from the array

			PolygonCollider2D newCol = gameObject.AddComponent<PolygonCollider2D>(); //Creating a new collider on the game object parent
			createdColliders.Add(newCol); //Adding the collider to the list so we easily access it without a foreach

			// Collider index i matches allImages index i; LateUpdate relies on this.
			newCol.enabled = false; //By default all the sprites and thus colliders are disabled, only enable the current one
		}
			
		colliders = createdColliders.ToArray(); //Finalizing the array from tuf colliders

		GetComponent<Animator>().enabled = true; //And finally enabling the animator again
	}

	//LateUpdate is called after all other update calls have been executed this frame, we want to do this AFTER the current sprite was animated 
	void LateUpdate() {
		
		// Runs after the Animator has set this frame's sprite, and only when it changed.
		if (currentSprite != spriteRenderer.sprite) { //Enter this if current sprite is different from the spriteRenderers sprite, meaning a new sprite is animated
			
			currentSprite = spriteRenderer.sprite; //Assigning the new sprite

			// A sprite not in allImages gives -1, so every collider is disabled.
			int indexOfCol = Array.IndexOf(allImages, currentSprite); //Getting the index of the current sprite from the allImages array

					
			//Looping over all colliders
			for (int i = 0; i < colliders.Length; i++) {
				
				if (i == indexOfCol) { //If this collider is the current sprite collider
					colliders[i].enabled = true; //Enable it
				} else { //If this collider is not the current sprite collider
					colliders[i].enabled = false; //Disable it
				}
			}
		}
	}
}
