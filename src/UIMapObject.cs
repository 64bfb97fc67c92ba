using UnityEngine;

/// <summary>
/// An object placed by map position; it registers with ObjectManager unless ignoreMap is set.
/// </summary>
public class UIMapObject : MonoBehaviour
{
	// apply gravity
	public Vector2 mapPosition;
	public Vector2 velocity;
	// block position by row, col
	public Vector2 blockPosition
	{
		get
		{
			// Column is rounded to the nearest block and row is floored, so y 1.9 blocks is row 1
			// and x 1.5 blocks is column 2.
			return new Vector2(Mathf.Round(mapPosition.x / StageManager.instance.blockSize.x), Mathf.Floor(mapPosition.y / StageManager.instance.blockSize.y));
		}
		set
		{
			mapPosition = new Vector2(value.x * StageManager.instance.blockSize.x, value.y * StageManager.instance.blockSize.y);
		}
	}

	public int blockPositionX
	{
		get
		{
			return Mathf.RoundToInt(mapPosition.x / StageManager.instance.blockSize.x);
		}
		set
		{
			mapPosition.x = value * StageManager.instance.blockSize.x;
		}
	}
	public int blockPositionY
	{
		get
		{
			return Mathf.FloorToInt(mapPosition.y / StageManager.instance.blockSize.y);
		}
		set
		{
			mapPosition.y = value * StageManager.instance.blockSize.y;
		}
	}
	public Transform thisTransform;

	// do not summon and link with map
	public bool ignoreMap;
	public bool followCamera;
	public bool isShown;
	public Vector2[] effectArea;

	public virtual void SetBattle(bool battle)
	{ // do not show in battle
		gameObject.SetActive(!battle);
	}

	private void Awake()
	{
		// Objects with ignoreMap are never registered, so OnDestroy skips removal too; the null
		// check covers a manager already destroyed.
		if (!ignoreMap)
    {
			ObjectManager.instance.AddMapObject(this);
    }
    
    thisTransform = this.transform;
  }

  private void OnDestroy()
  {
    if (!ignoreMap && ObjectManager.instance != null)
		{
      ObjectManager.instance.RemoveMapObject(this);
    }
  }

	public virtual void OnShow()
	{
		isShown = true;
	}
}
