using UnityEngine;
/// <summary>
/// As a ScriptableObject, this value lives in an asset, not a scene object.
/// </summary>
public class Shapes2DPrefs : ScriptableObject
{
	// The number of pixels that corresponds to one world unit
	public float pixelsPerUnit = 100;
}
