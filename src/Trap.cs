using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

/// <summary>
/// 罠
/// Base asset for floor traps; each subclass defines what happens when the player steps on it.
/// </summary>
public abstract class Trap : ScriptableObject
{
    [SerializeField] TileBase tileBase;
    [SerializeField] bool isOpen;
    /// <summary>
    /// トラップの名前
    /// </summary>
    [SerializeField] protected string trapName;
    /// <summary>
    /// トラップの説明
    /// </summary>
    [SerializeField, TextArea(6, 8)] protected string description;
    /// <summary>
    /// トラップが発見されているかどうか
    /// </summary>
    public bool IsOpen => isOpen;
    /// <summary>
    /// トラップにかかったときのトラップの効果
    /// </summary>
    /// <param name="manager"></param>
    public abstract IEnumerator OnTile(RPGSceneManager manager);
    public TileBase TileBase => tileBase;
    /// <summary>
    /// トラップの名前
    /// </summary>
    public string TrapName => Localize.Get(trapName);
    /// <summary>
    /// トラップの説明
    /// </summary>
    public string Description => Localize.Get(description).Replace("{name}", TrapName);
}
