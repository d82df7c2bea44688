/*
 * Animates a set of UI Images while Enabled, either pulsing their alpha or scaling their sizes,
 * from a phase value advanced in FixedUpdate. Start records the original sizes for size mode
 * before Enabled is first used, because disabling size mode restores those recorded sizes and
 * disabling alpha mode restores full opacity.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITween : MonoBehaviour
{
	public enum Type { alpha, size }
	public Type type;
	public Image[] sprites;
	
	private Vector2[] originalSizes;
	
	private bool _enabled;

	public bool Enabled
	{
		get {
			return _enabled;
		}
		set {
			if (_enabled != value)
			{
				switch (type)
				{
					case Type.alpha:
						if (!value)
						{
							alpha = 1;
							foreach (Image sprite in sprites)
							{
								Color color = sprite.color;
								color.a = 1;
								sprite.color = color;
							}
						}
						break;
					case Type.size:
						if (!value)
						{
							for (int i = 0; i < sprites.Length; i++)
							{
								sprites[i].rectTransform.sizeDelta = originalSizes[i];
							}
						}
						break;
				}
				
				_enabled = value;
			}
		}
	}

	// Use this for initialization
	void Start ()
	{
		if (type == Type.size)
		{
			originalSizes = new Vector2[sprites.Length];
			for (int i = 0; i < sprites.Length; i++)
			{
				originalSizes[i] = sprites[i].rectTransform.sizeDelta;
			}
		}
		// _enabled already starts false, so this set changes nothing; the effect stays off until
		// something sets Enabled to true.
		Enabled = false;
	}
	
	private float alpha;
	public float speed;
	void FixedUpdate ()
	{
		if (_enabled) {
			// The phase climbs and wraps from above 1 to near -1, so its absolute value forms a
			// triangle wave; with speed 2 and a fixed step of 0.1, a phase of 0.9 becomes 1.1,
			// wraps to -0.9, and a stays 0.9, then falls towards 0 and rises again.
			alpha += Time.fixedDeltaTime * speed;
			if (alpha > 1) {
				alpha -= 2;
			}
			float a = Mathf.Clamp01(Mathf.Abs(alpha));

			switch (type)
			{
				case Type.alpha:
					foreach (Image sprite in sprites)
					{
						Color color = sprite.color;
						color.a = a;
						sprite.color = color;
					}
					break;
				case Type.size:
					// Scale runs from 1.25 when a is 0 down to 0.75 when a is 1, relative to the
					// recorded sizes.
					float s = 1.25f - a * 0.5f;
					for (int i = 0; i < sprites.Length; i++)
					{
						sprites[i].rectTransform.sizeDelta = originalSizes[i] * s;
					}
					break;

			}
		}
	}
}
