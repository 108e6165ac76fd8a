/*
 * A stair hidden behind a pole, whose whole state is the square's broken flag in the map manager.
 * While the flag is unset, the square blocks movement and shows the normal description and map
 * tiles. A special command plays a sprite-swapping blink, shows a message, sets the flag and
 * switches to the broken sprite. Once the flag is set, the square is walkable, its description and
 * map tiles use the broken variants, and stepping on it moves up or down a floor depending on
 * isUp.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Tilemaps;

public class EventTilePoleStair : MapEventTile
{
    [SerializeField]
    private bool isUp;

    /// <summary>
    /// Captured at the start of each command animation, so that every blink can restore the sprite
    /// shown before it.
    /// </summary>
    private Sprite defaultSprite;

    [SerializeField]
    private Sprite brokenSprite;

    [SerializeField]
    private TileBase miniMapTileBreak;

    [SerializeField]
    private TileBase largeMapTileBreak;

    // 移動可能かどうか判定
    public override bool IsMovable
    {
        get
        {
            // Walkability follows only the broken flag, so the serialized isMovable of the base
            // has no effect on this tile.
            return RPGSceneManager.MapManager.IsBrokenEventMass[PosNum];
        }
    }

    // 説明文
    public override string Description
    {
        get
        {
            if (RPGSceneManager.MapManager.IsBrokenEventMass[PosNum])
            {
                if (isUp)
                {
                    return Localize.Get("MAP_EVENT_DESC03");
                }

                return Localize.Get("MAP_EVENT_DESC02");
            }
            // Before breaking, the inspector's description key is used for both directions.
            return Localize.Get(description);
        }
    }

    public override TileBase MiniMapTile
    {
        get
        {
            if (RPGSceneManager.MapManager.IsBrokenEventMass[PosNum])
            {
                return miniMapTileBreak;
            }

            return miniMapTile;
        }
    }

    public override TileBase LargeMapTile
    {
        get
        {
            if (RPGSceneManager.MapManager.IsBrokenEventMass[PosNum])
            {
                return largeMapTileBreak;
            }

            return largeMapTile;
        }
    }

    // タイルを壊れた状態にする
    public override void BreakTile()
    {
        // Unlike the base, this keeps the GameObject and only changes its sprite, so the stair
        // stays on the map after breaking.
        SpriteRenderer.sprite = brokenSprite;
    }

    // キャラクターが乗った時
    public override IEnumerator OnTile(Player player = null)
    {
        RPGSceneManager.Player.StopAnimation();
        if (isUp)
        {
            yield return RPGSceneManager.MapManager.UpStair();
        }
        else
        {
            yield return RPGSceneManager.MapManager.DownStair();
        }
    }

    // マップのイベント上で調べた時
    public override IEnumerator InspectTile(Player player = null)
    {
        yield return null;
    }

    // 特技で調べた時
    public override IEnumerator UseCommandTile(SpecialCommand command, Player player = null)
    {
        // 壊れたイベントマスなら処理を行わない
        if (RPGSceneManager.MapManager.IsBrokenEventMass[PosNum])
        {
            // Keeps a second command from replaying the animation on a stair that is already open.
            yield break;
        }

        defaultSprite = SpriteRenderer.sprite;
        // 点滅を3回する
        for (int i = 0; i < 3; i++)
        {
            SpriteRenderer.sprite = brokenSprite;
            yield return new WaitForSeconds(0.05f);
            SpriteRenderer.sprite = defaultSprite;
            yield return new WaitForSeconds(0.2f);
        }

        // 点滅10回
        for (int i = 0; i < 10; i++)
        {
            SpriteRenderer.sprite = brokenSprite;
            yield return new WaitForSeconds(0.05f);
            SpriteRenderer.sprite = defaultSprite;
            yield return new WaitForSeconds(0.05f);
        }

        // 柱が崩れて消えるように見せる
        SpriteRenderer.sprite = brokenSprite;
        yield return new WaitForSeconds(0.5f);
        yield return RPGSceneManager.MessageWindow.ShowMessage(
            "はしらを　きりとばした！"
            );

        // 壊れたイベントマスに設定する
        RPGSceneManager.MapManager.IsBrokenEventMass[PosNum] = true;
        // Called after the flag is set; the blink loop has already left brokenSprite in place, and
        // this fixes it as the final sprite.
        BreakTile();
    }

    // 呪文で調べた時
    public override IEnumerator UseMagicTile(Magic magic, Player player = null)
    {
        yield return null;
    }
}
