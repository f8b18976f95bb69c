/*
 * Makes all child sprites blink by toggling a shader's _FlashAmount between 0.8 and 0 each time
 * the flash interval elapses. The two public SetEffect methods pick a tint and interval through
 * setFlash, which switches flashing on. Switching it off sets the amount to zero on every sprite.
 * Sprites are gathered once in Awake, so children added later do not blink.
 */
using UnityEngine;

public class BRANELORSpriteEffet : MonoBehaviour 
{
	SpriteRenderer[] sprites;

	bool flash;
	float flashInterval = 0.2f;
	float flashElapsed;
	bool flashed;

	void Awake()
	{
		sprites = GetComponentsInChildren<SpriteRenderer>();
	}

	void Start () 
	{
		Flash = false;
	}

	public bool Flash
	{
		set
		{
			flash = value;

			if(!flash)
			{
				turnOffFlash();
			}
		}
	}

	void Update()
	{
		if(flash)
		{
			flashElapsed += Time.deltaTime;
			if(flashElapsed > flashInterval)
			{
				flashElapsed = 0;

				flashed = !flashed;
				foreach(SpriteRenderer sprite in sprites)
					sprite.material.SetFloat("_FlashAmount", flashed ? 0.8f : 0f);
			}
		}
	}

	void setFlash(Color color, float blinkInterval)
	{
		flashInterval = blinkInterval;

		foreach(SpriteRenderer sprite in sprites)
		{
			sprite.material.SetColor("_FlashColor", color);
		}

		Flash = true;
	}

	void turnOffFlash()
	{
		foreach(SpriteRenderer sprite in sprites)
		{
			sprite.material.SetFloat("_FlashAmount", 0);
		}
	}

	public void SetEffectImmune(bool on)
	{
		if(on)
		{
			setFlash(Color.cyan, 0.1f);
		}
		else
		{
			Flash = false;
		}
	}

	public void SetEffectStimPack(bool on)
	{
		if(on)
		{
			setFlash(Color.white, 0.1f);
		}
		else
		{
			Flash = false;

		}
	}
}
