/*
 * Replaces the sprite with a vertical column of copies at their natural height, so stretching the
 * object vertically repeats the image instead of distorting it. A template tile keeps this
 * object's x scale but a y scale of 1. The template is cloned once per extra unit of the object's
 * rounded world height, and each clone is stacked one tile-height further down.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class RepeatSpriteBoundary : MonoBehaviour 
{
	private SpriteRenderer sprite;
		
	private void Awake ()
	{
		sprite = GetComponent<SpriteRenderer>();
		
		// Dividing the bounds by the local scale gives the sprite's height at scale 1, which is
		// also the spacing between tiles.
		Vector2 spriteSize = new Vector2 (sprite.bounds.size.x / transform.localScale.x, sprite.bounds.size.y / transform.localScale.y);
		GameObject obj = new GameObject();
		SpriteRenderer newSprite = obj.AddComponent<SpriteRenderer>();
		obj.transform.localScale = new Vector3(transform.localScale.x, obj.transform.localScale.y, obj.transform.localScale.z);
		obj.transform.position = transform.position;
		newSprite.sprite = sprite.sprite;
		newSprite.sortingLayerID = sprite.sortingLayerID;

		GameObject clone;
		
		// The count uses the scaled world height. For a height of 4.4, which rounds to 4, clones
		// go at i = 1, 2 and 3, and together with the template that makes four tiles.
		for (int i = 1; i < Mathf.Round(sprite.bounds.size.y); i += 1)
		{
			clone = Instantiate(obj) as GameObject;
			clone.transform.position = transform.position - (new Vector3(0,spriteSize.y, 0) * i);
			clone.transform.parent = this.transform; 
		}
		
		obj.transform.parent = this.transform;
		// The original is hidden so that only the tiles render.
		sprite.enabled = false;
	}

}
