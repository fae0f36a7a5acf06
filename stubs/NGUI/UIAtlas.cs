// Stand-in for NGUI 2.x's UIAtlas (the NGUI toolkit is not available here): a texture atlas, the
// list of named sprites cut from its texture. A placeholder atlas has no sprites.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	[System.Serializable]
	public class Sprite
	{
		public string name = "Unity Bug";
		public Rect outer = new Rect(0f, 0f, 1f, 1f);
		public Rect inner = new Rect(0f, 0f, 1f, 1f);
	}

	[SerializeField] Material material;
	[SerializeField] List<Sprite> sprites = new List<Sprite>();

	/// <summary>
	/// Material used by the atlas.
	/// </summary>

	public Material spriteMaterial
	{
		get
		{
			// A blank atlas (art nobody has here) carries a blank material, as every atlas prefab carries one.
			if (material == null) material = new Material((Shader)null);
			return material;
		}
		set { material = value; }
	}

	/// <summary>
	/// List of sprites within the atlas.
	/// </summary>

	public List<Sprite> spriteList { get { return sprites; } set { sprites = value; } }

	/// <summary>
	/// Convenience function that retrieves a sprite by name.
	/// </summary>

	public Sprite GetSprite (string name)
	{
		if (!string.IsNullOrEmpty(name))
		{
			for (int i = 0, imax = sprites.Count; i < imax; ++i)
			{
				Sprite s = sprites[i];
				if (s.name == name) return s;
			}
		}
		return null;
	}
}
