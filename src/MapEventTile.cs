/*
 * Abstract base for objects placed on map squares. Subclasses implement four coroutine hooks for
 * stepping on a square, inspecting it, using a special command and casting magic. They may also
 * override the map tiles, walkability, description and BreakTile. Init stores the scene manager
 * and map that the hooks use to reach shared state. Pos and PosNum turn the world position into a
 * grid cell and an index on a 20-wide grid, the key used for the broken flags and the tile
 * manager's array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public abstract class MapEventTile : MonoBehaviour
{
    public RPGSceneManager RPGSceneManager;
    public Map Map;

    [SerializeField]
    protected TileBase miniMapTile;

    [SerializeField]
    protected TileBase largeMapTile;

    [SerializeField]
    protected bool isMovable;

    [TextArea(6, 8)]
    [SerializeField]
    protected string description;

    [SerializeField]
    private List<SpecialCommand> enableCommands = new List<SpecialCommand>();

    [SerializeField]
    private List<Magic> enableMagics = new List<Magic>();

    /// <summary>
    /// Filled lazily by the SpriteRenderer property; read that property rather than this field.
    /// </summary>
    protected SpriteRenderer spriteRenderer;

    [TextArea(6, 8)]
    [SerializeField]
    protected string message;

    // キャラクターが乗った時
    public abstract IEnumerator OnTile(Player player = null);

    // マップのイベント上で調べた時
    public abstract IEnumerator InspectTile(Player player = null);

    // 特技で調べた時
    public abstract IEnumerator UseCommandTile(SpecialCommand command, Player player = null);

    // 呪文で調べた時
    public abstract IEnumerator UseMagicTile(Magic magic, Player player = null);

    // ミニマップに使用するタイル
    public virtual TileBase MiniMapTile
    {
        get
        {
            return miniMapTile;
        }
    }

    // ラージマップに使用するタイル
    public virtual TileBase LargeMapTile
    {
        get
        {
            return largeMapTile;
        }
    }

    // 移動可能かどうか判定
    public virtual bool IsMovable
    {
        get
        {
            return isMovable;
        }
    }

    // 説明文
    public virtual string Description
    {
        get
        {
            return Localize.Get(description);
        }
    }


    protected SpriteRenderer SpriteRenderer
    {
        get
        {
            if (spriteRenderer == null)
            {
                // Looked up on first use and then reused; if the object has no SpriteRenderer the
                // field stays null and the lookup repeats on every read.
                spriteRenderer = GetComponent<SpriteRenderer>();
            }
            return spriteRenderer;
        }
    }


    // タイルの座標を取得
    public Vector3Int Pos
    {
        get
        {
            int posX;
            int posY;
            // どれだけ引かれているかわからないので0より小さい場合は切り捨てをしない

            // タイル中央に移動しているのでマイナスだと左下にずらす
            if (transform.position.x < 0)
            {
                // Any negative x becomes -1 rather than being cast, because a cast truncates
                // toward zero: -0.5 would give 0 and land in column 0.
                posX = -1;
            }
            else
            {
                // A centred position truncates to its cell, so x = 3.5 gives column 3.
                posX = (int)transform.position.x;
            }

            // タイル中央に移動しているのでマイナスだと左下にずらす
            if (transform.position.y < 0)
            {
                posY = -1;
            }
            else
            {
                posY = (int)transform.position.y;
            }
            return new Vector3Int(posX, posY, 0);
        }
    }

    // タイルの座標を番号に変更する
    public int PosNum
    {
        get
        {
            // Example: Pos (3, 2) gives 3 + 2 * 20 = 43.
            return Pos.x + Pos.y * 20;
        }
    }

    public string Message
    {
        get
        {
            return message;
        }
    }

    // 初期化
    public virtual void Init(RPGSceneManager manager, Map map)
    {
        RPGSceneManager = manager;
        Map = map;
    }

    // タイルを壊した状態にして削除する
    public virtual void BreakTile()
    {
        // The default break removes the whole object; subclasses that must stay visible override
        // this.
        Destroy(gameObject);
    }


    // 特技で対象を指定できるか
    public bool IsEnableUseCommand(SpecialCommand command)
    {
        // Allowed commands and magics are matched by reference in the serialized lists; an empty
        // list allows none.
        return enableCommands.Contains(command);
    }

    // 魔法で対象を指定できるか
    public bool IsEnableUseMagic(Magic magic)
    {
        return enableMagics.Contains(magic);
    }
}
