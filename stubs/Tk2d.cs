// Stand-in for 2D Toolkit (tk2d): the sprite, sliced/clipped sprite, sprite collection, static batcher and
// UI item classes that the game uses. Our own small stand-in written from how the game calls it, not the vendor's code.
using System.Collections.Generic;
using UnityEngine;

/// <summary>One sprite of a collection (placeholder art: only its name).</summary>
public class tk2dSpriteDefinition
{
	public string name;
}

/// <summary>Sprite atlas. Every collection shares one placeholder atlas: a name not seen yet is added on first use.</summary>
public class tk2dSpriteCollectionData : MonoBehaviour
{
	static readonly List<tk2dSpriteDefinition> _defs = new List<tk2dSpriteDefinition>();

	public tk2dSpriteDefinition[] spriteDefinitions { get { return _defs.ToArray(); } }

	public int GetSpriteIdByName(string name) { return IdOf(name); }

	internal static int IdOf(string name)
	{
		int i = _defs.FindIndex(d => d.name == name);
		if (i < 0) { i = _defs.Count; _defs.Add(new tk2dSpriteDefinition { name = name }); }
		return i;
	}

	internal static tk2dSpriteDefinition Get(int id) { return id >= 0 && id < _defs.Count ? _defs[id] : null; }
}

/// <summary>Base of the drawn sprites: which sprite of the collection is shown and its tint.</summary>
public class tk2dBaseSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData Collection;
	public Color color = Color.white;
	public int spriteId;

	public tk2dSpriteDefinition CurrentSprite { get { return tk2dSpriteCollectionData.Get(spriteId); } }

	public void SetSprite(string name) { spriteId = tk2dSpriteCollectionData.IdOf(name); }

	public void SetSprite(int id) { spriteId = id; }
}

public class tk2dSprite : tk2dBaseSprite { }

/// <summary>Nine-sliced sprite drawn at the given size.</summary>
public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions;
}

/// <summary>Sprite showing only the part inside ClipRect (0..1 of its size).</summary>
public class tk2dClippedSprite : tk2dBaseSprite
{
	public Rect ClipRect = new Rect(0f, 0f, 1f, 1f);
}

/// <summary>Merges static child sprites into one mesh in the vendor's code; nothing to merge here.</summary>
public class tk2dStaticSpriteBatcher : MonoBehaviour { }

/// <summary>Touchable UI item: a click sends SendMessageOnClickMethodName, with the item, to sendMessageTarget.</summary>
public class tk2dUIItem : MonoBehaviour
{
	public GameObject sendMessageTarget;
	public string SendMessageOnClickMethodName = "OnClick";

	public void SimulateClick()
	{
		if (sendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnClickMethodName))
			sendMessageTarget.SendMessage(SendMessageOnClickMethodName, this);
	}
}
