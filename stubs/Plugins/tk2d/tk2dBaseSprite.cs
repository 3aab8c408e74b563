// Stand-in for the tk2d plug-in's tk2dBaseSprite, the base of tk2dSprite and tk2dSlicedSprite. It
// keeps what the game sets (collection, sprite id and name, colour, scale); there is no mesh to draw.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	public enum Anchor { LowerLeft, LowerCenter, LowerRight, MiddleLeft, MiddleCenter, MiddleRight, UpperLeft, UpperCenter, UpperRight }

	[SerializeField] private tk2dSpriteCollectionData collection;
	[SerializeField] private int _spriteId = -1;
	[SerializeField] private string _spriteName;
	[SerializeField] private Color _color = Color.white;
	[SerializeField] private Vector3 _scale = Vector3.one;

	public tk2dSpriteCollectionData Collection
	{
		get { return collection; }
	}

	// Stand-in only: the name of the sprite last set, by name or by id.
	public string spriteName
	{
		get { return _spriteName; }
	}

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public Vector3 scale
	{
		get { return _scale; }
		set { _scale = value; }
	}

	// The name is kept even when the collection does not list it (no art is loaded); the result
	// says whether the collection knew it.
	public bool SetSprite(string name)
	{
		_spriteName = name;
		_spriteId = collection != null ? collection.GetSpriteIdByName(name) : -1;
		return _spriteId >= 0;
	}

	public void SetSprite(int newSpriteId)
	{
		_spriteId = newSpriteId;
		_spriteName = collection != null && newSpriteId >= 0 && newSpriteId < collection.spriteNames.Count ? collection.spriteNames[newSpriteId] : null;
	}

	public bool SetSprite(tk2dSpriteCollectionData newCollection, string name)
	{
		collection = newCollection;
		return SetSprite(name);
	}

	public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		collection = newCollection;
		SetSprite(newSpriteId);
	}

	// Size in local units: the sprite's size from its collection, times the scale.
	public virtual Bounds GetBounds()
	{
		Vector2 size = collection != null ? collection.GetSpriteSize(_spriteId) : new Vector2(0f, 0f);
		return new Bounds(Vector3.zero, new Vector3(size.x * _scale.x, size.y * _scale.y, 0f));
	}

	// Rebuilding the mesh: there is no drawing here.
	public virtual void Build()
	{
	}

	public void ForceBuild()
	{
		Build();
	}
}
