/*
 * Moves the player across the active map tile by tile and runs the chain of events for each step.
 * MoveEvent wraps the position on looping maps, refreshes the current and front tile data, updates
 * room state and map-manager events, and then runs MoveEventMain. MoveEventMain resolves, in
 * order, a map event tile, a trap tile, poison damage, healing and finally an encounter check. The
 * step counters below are zeroed by Start and SetStartPos. Encount and EncountForce both pick an
 * encounter that differs from the map's last one when more than one exists, run the battle, and
 * then either clear InDungeon on a wipe or restore the sub menu and map BGM.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Tilemaps;

public class Player : CharacterBase
{
    /// <summary>
    /// countMove counts every finished step and is never read; countMoveBattle
    /// counts steps since the last battle; countMayoke counts remaining steps of the Mayoke effect.
    /// </summary>
    int countMove;
    int countMoveBattle;
    int countMayoke;
    
    /// <summary>
    /// When set, Encount returns at once and the random encounter roll in MoveEventMain is skipped;
    /// battle tiles still call OnBattleTile.
    /// </summary>
    [SerializeField] bool isNotEncount;
    [SerializeField] Vector3Int startPos;
    public Vector3Int StartPos { get { return startPos; } }

    // プレイヤーの階数
    public int Floor { get { return (int)transform.position.z; } }
    
    /// <summary>// プレイヤーの位置 + 階数</summary>
    public Vector3Int PosFloor { get { return new Vector3Int(Pos.x, Pos.y, Floor); } }
    
    public int LayerID { get { return FieldFrontA.sortingLayerID; } }
    public bool IsEnableViewPos { get { return RPGSceneManager.BattleManager.IsEnableViewPos; } }

    /// <summary>
    /// isPlayer is set before base.Start runs, so it already holds true during the base
    /// initialisation.
    /// </summary>
    protected override void Start()
    {
        countMove = 0;
        countMoveBattle = 0;
        countMayoke = 0;

        isPlayer = true;
        base.Start();
    }

    public void SetSpeed(float s)
    {
        speed = s;
    }

    public void ResetSpeed()
    {
        // Restores the fixed speed of 7; the move loops advance speed * Time.deltaTime per frame.
        speed = 7f;
    }

    /// <summary>
    /// Puts the player back at StartPos facing up (0,1,0) in a standing pose and clears all three
    /// counters, so encounter and Mayoke progress start fresh.
    /// </summary>
    public void SetStartPos()
    {
        SetPosition(StartPos);
        PlayerDirection = new Vector3Int(0, 1, 0);
        StopAnime(PlayerDirection);
        countMove = 0;
        countMoveBattle = 0;
        countMayoke = 0;
    }

    public bool LowerPlayer
    {
        get
        {
            // True when Pos.y falls in the upper half of a 16-row band: y = 8..15 gives (16..23) %
            // 16 = 0..7, so true; y = 0..7 gives 8..15, so false.
            if ((Pos.y + 8) % 16 < 8)
            {
                return true;
            }
            return false;
        }
    }
    
    public void MovePlayer(Vector3Int pos)
    {
        StartCoroutine(MoveCo(pos));
    }

    public IEnumerator MovePlayerCo(Vector3Int dir)
    {
        yield return MoveCo(dir);
    }

    /// <summary>
    /// Steps one tile in dir frame by frame and updates the camera each frame; this loop itself
    /// never calls MoveEvent.
    /// </summary>
    public IEnumerator MovePlayerNoEventCo(Vector3Int dir)
    {
        PlayerDirection = dir;
        directionBuf = dir;
        MoveAnime(PlayerDirection);
        MovingEvent(PlayerDirection);
        targetPos = PosFloat + dir;
        while (true)
        {
            // Snaps to the target once the remaining distance is shorter than one frame of travel,
            // so the position never overshoots; at speed 7 and 60 fps a frame covers about 0.117.
            if ((targetPos - PosFloat).magnitude < speed * Time.deltaTime)
            {
                // ターゲットの位置に着いていたらループを抜ける
                PosFloat = targetPos;
                // Copying TargetPosInt into TargetPosIntOld marks the step as finished;
                // RockNPC.InspectNPC compares the same pair to tell whether a move is still
                // running.
                TargetPosIntOld = TargetPosInt;
                SetCamera();
                break;
            }
            PosFloat += (Vector3)dir * speed * Time.deltaTime;
                        
            SetCamera();
            // 1フレーム後にまた来る
            yield return null;
        }
    }
    
    public void Mayoke(int count) { countMayoke = count; }

    /// <summary>
    /// After the base handling, every character on the active map receives the player's move
    /// direction for this step.
    /// </summary>
    protected override void MovingEvent(Vector3Int dir)
    {
        base.MovingEvent(dir);
        for (int i = 0; i < RPGSceneManager.ActiveMap.Characters.Count; i++)
        {
            RPGSceneManager.ActiveMap.Characters[i].PlayerMovingEvent(dir);
        }
    }

    public override IEnumerator MoveEvent()
    {
        // Looping maps wrap the coordinates before the tile lookups below, so they read the
        // wrapped tile: x = -1 becomes 19 and x = 20 becomes 0.
        if (RPGSceneManager.ActiveMap.IsLoop)
        {
            SetPosition(new Vector3Int((Pos.x + 20) % 20, (Pos.y + 20) % 20, Pos.z));
        }

        countMove++;

        massDataCurrent = RPGSceneManager.ActiveMap.GetMassData(Pos);
        massDataFront = RPGSceneManager.ActiveMap.GetMassData(Pos + PlayerDirection);

        // エンカウント
        countMoveBattle++;

        // Animation stays frozen while the tile events run and is set back to 1 only after the
        // Mayoke countdown.
        animator.speed = 0;

        yield return RPGSceneManager.ActiveMap.InRoomTile.SetIsInRoom(Pos);

       
            // マップマネージャーのマス移動時のイベント
        RPGSceneManager.MapManager.MoveEvent(Pos);

        yield return MoveEventMain();


        // The Mayoke count drops once per step; when it reaches zero the player stops animating, a
        // notice is shown and the encounter bound returns to normal.
        if (countMayoke > 0)
        {
            countMayoke--;
            if (countMayoke == 0)
            {
                StopAnime(PlayerDirection);
                yield return RPGSceneManager.MessageWindow.ShowMessage(Localize.Get("ENENT_MESSAGE14"), null, true, false);
            }
        }
        animator.speed = 1;

        // IsDeffence lasts only until the end of the current step, and isMoving is cleared here
        // even after a trap raised it.
        RPGSceneManager.ActiveMap.IsDeffence = false;
        isMoving = false;


        // Forces z to the map manager's floor, so Floor and PosFloor match the current floor.
        transform.position = new Vector3(transform.position.x, transform.position.y, RPGSceneManager.MapManager.Floor);
    }

    /// <summary>
    /// イベント処理
    /// </summary>
    IEnumerator MoveEventMain()
    {
        // マップイベント
        if (massDataCurrent.mapEventTile != null)
        {
            // A map event tile takes the whole step: no trap, poison, healing or encounter check
            // runs after it.
            yield return massDataCurrent.mapEventTile.OnTile(this);

            yield break;
        }

        // トラップマスの場合
        if (massDataCurrent.trapFlagTile != null)
        {
            // A trap tile also ends the step early; isMoving is raised while the trap runs, and
            // MoveEvent clears it afterwards.
            isMoving = true;
            StopAnime(PlayerDirection);
            yield return RPGSceneManager.ActiveMap.TrapTile.OnTile(Pos, RPGSceneManager.ActiveMap.IsLoop);

            animator.speed = 1;
            yield break;
        }

        // どくのダメージ判定
        bool isPoisonDamaged = false;
        // Poison pass: each present member whose Condition is どく loses 1 HP, and if its Condition
        // then reads し a collapse line is queued for that member.
        List<string> messageList = new List<string>();
        for (int i = 0; i < RPGSceneManager.BattleManager.Party.Length; i++)
        {
            if (RPGSceneManager.BattleManager.Party[i] != null)
            {
                if (RPGSceneManager.BattleManager.Party[i].BattleParameter.Condition == Condition.どく)
                {
                    isPoisonDamaged = true;
                    RPGSceneManager.BattleManager.Party[i].BattleParameter.HP--;

                    if (RPGSceneManager.BattleManager.Party[i].BattleParameter.Condition == Condition.し)
                    {
                        messageList.Add(RPGSceneManager.BattleManager.Party[i].charaName + "は　ちからつきた…");
                    }
                }
            }
        }
        // Any poison damage starts the poison flash and refreshes the sub menu; queued collapse
        // lines end the step with a message and skip healing and encounters.
        if (isPoisonDamaged)
        {
            StartCoroutine(RPGSceneManager.Flash.FlashPoison(this));
            RPGSceneManager.SubMenu.UpdateSubMenu();

            if (messageList.Count != 0)
            {
                // The wipe line is added only when the party wiped and NumberPartyMember is not 1.
                if (RPGSceneManager.BattleManager.IsZenmetsu && RPGSceneManager.BattleManager.NumberPartyMember != 1)
                {
                    messageList.Add(RPGSceneManager.BattleManager.MainCharacterName + "たちは　ぜんめつした…");
                }

                yield return new WaitForSeconds(0.5f);
                yield return RPGSceneManager.MessageWindow.ShowMessage("", messageList, true, false);
                if (RPGSceneManager.BattleManager.IsZenmetsu)
                {
                    RPGSceneManager.InDungeon = false;
                }

                yield break;
            }
        }

                    // 目覚め状態なら回復
        for (int i = 0; i < RPGSceneManager.BattleManager.Party.Length; i++)
        {
            if (RPGSceneManager.BattleManager.Party[i] != null)
            {
                // Healing pass: each living member with IsHealing gains 1 HP per step, and the sub
                // menu is refreshed for each one.
                if (RPGSceneManager.BattleManager.Party[i].BattleParameter.Dead == false)
                {
                    if (RPGSceneManager.BattleManager.Party[i].BattleParameter.IsHealing)
                    {
                        RPGSceneManager.BattleManager.Party[i].BattleParameter.HP += 1;
                        RPGSceneManager.SubMenu.UpdateSubMenu();
                    }
                }
            }
        }


        // エンカウント率
        int encountRate = 70;

        if (countMayoke > 0)
        {
            encountRate = 350;
        }

        // The bound drops by one per floor: on floor 5 the normal bound is 70 - 5 = 65, so the
        // draw is Random.Range(3, 65), giving 3..64; with Mayoke active it is 350 - 5 = 345, which
        // makes encounters rarer.
        encountRate -= RPGSceneManager.MapManager.Floor;

        // A battle tile always notifies the map and calls Encount without the avoidance roll, then
        // resets the step counter; Encount can still return early.
        if (massDataCurrent.battleTile != null)
        {
            RPGSceneManager.ActiveMap.OnBattleTile(Pos);
            yield return Encount();
            countMoveBattle = 0;
        }
        else
        {
            // A random encounter needs the step count to exceed the draw: with bound 65 and
            // countMoveBattle = 10, the draw must land on 3..9, which is 7 of 62 values. The map
            // must also list at least one encounter.
            if (countMoveBattle > Random.Range(3, encountRate) && !isNotEncount && RPGSceneManager.MapManager.ActiveMap.Encounters.Count != 0)
            {
                // Easy mode lets the fight go ahead only when Random.Range(0, 3) is 1 or 2, two
                // times in three; if it is skipped, the counter keeps growing.
                if (!GameManager.IsEasyMode || Random.Range(0, 3) != 0)
                {
                    yield return Encount(true);
                    countMoveBattle = 0;
                }
            }
        }
    }

    /// <summary>
    /// Starts a battle from the map's list without the isNotEncount field check, the level skip or
    /// the avoidance roll; only a no-encounter tile stops it, and isSensei is always false.
    /// </summary>
    public IEnumerator EncountForce()
    {

        massDataCurrent = RPGSceneManager.ActiveMap.GetMassData(Pos);

        if (massDataCurrent.isNotEncount)
        {
            yield break;
        }

        StopAnime(PlayerDirection);

        // エンカウント敵リストから選出
        int encounterIndex;
        // Redraws until the index differs from the last one stored in EncountNum, unless the list
        // holds a single entry; with 3 entries and EncountNum 1, only 0 or 2 is kept.
        do
        {
            encounterIndex = Random.Range(0, RPGSceneManager.MapManager.ActiveMap.Encounters.Count);
        } while (encounterIndex == RPGSceneManager.MapManager.ActiveMap.EncountNum && RPGSceneManager.MapManager.ActiveMap.Encounters.Count > 1);
        RPGSceneManager.MapManager.ActiveMap.EncountNum = encounterIndex;

        EncounterEnemies encounter = RPGSceneManager.MapManager.ActiveMap.Encounters[encounterIndex];

        bool isAmbush = false;

        // One chance in 16 (a draw of 0 from 0..15) to start as an ambush.
        if (Random.Range(0, 16) == 0)
        {
            isAmbush = true;
        }

        // エンカウント
        yield return RPGSceneManager.BattleSystem.EncountEnemy(encounter, isAmbush, false);

        // After the battle a wipe clears InDungeon; otherwise the sub menu and map BGM are
        // restored.
        if (RPGSceneManager.BattleManager.IsZenmetsu)
        {
            RPGSceneManager.InDungeon = false;
        }
        else
        {
            RPGSceneManager.SubMenu.ResetSubMenu();
            RPGSceneManager.MapManager.ActiveMap.PlayBGM();
        }

        yield return new WaitForSeconds(0.5f);
        animator.speed = 1;
    }

    /// <summary>
    /// Shared by battle tiles and random encounters; isRandomEncount adds the level-based avoidance
    /// roll.
    /// </summary>
    IEnumerator Encount(bool isRandomEncount = false)
    {
        if (isNotEncount)
        {
            yield break;
        }

        massDataCurrent = RPGSceneManager.ActiveMap.GetMassData(Pos);

        if (massDataCurrent.isNotEncount)
        {
            yield break;
        }

        StopAnime(PlayerDirection);

        // エンカウント敵リストから選出
        int encounterIndex;
        do
        {
            encounterIndex = Random.Range(0, RPGSceneManager.MapManager.ActiveMap.Encounters.Count);
        } while (encounterIndex == RPGSceneManager.MapManager.ActiveMap.EncountNum && RPGSceneManager.MapManager.ActiveMap.Encounters.Count > 1);
        RPGSceneManager.MapManager.ActiveMap.EncountNum = encounterIndex;

        EncounterEnemies encounter = RPGSceneManager.MapManager.ActiveMap.Encounters[encounterIndex];


        // With IsNinjutsu on, any encounter whose LevelEnemies is below the party level is skipped
        // outright.
        if (RPGSceneManager.BattleManager.LevelParty > encounter.LevelEnemies && RPGSceneManager.ActiveMap.IsNinjutsu)
        {
            yield break;
        }

        // ランダムエンカウントの場合回避判定
        if (isRandomEncount)
        {

            // The level gap, capped at 5, must exceed a draw of 0..7: a gap of 3 avoids the fight
            // on draws 0..2 (3 in 8), a gap of 5 or more on 5 in 8, and a gap of 0 or less never
            // does.
            if (Mathf.Min(RPGSceneManager.BattleManager.LevelParty - encounter.LevelEnemies, 5) > Random.Range(0, 8))
            {
                yield break;
            }
        }

        bool isAmbush;
        bool isSensei;
        // A draw of 0..15: 0 sets an ambush (1 in 16), 1 sets isSensei (1 in 16), and any other
        // value sets neither.
        int rand = Random.Range(0, 16);
        if (rand == 0)
        {
            isAmbush = true;
            isSensei = false;
        }
        else if (rand == 1)
        {
            isAmbush = false;
            isSensei = true;

            // 先に術を覚えている者がいる場合先生のいる戦闘が起こりにくくする
            if (RPGSceneManager.SkillManager.IsNotSensei(RPGSceneManager.BattleManager.Party))
            {
                // When IsNotSensei is true, isSensei survives only one time in four, which makes 1
                // in 64 overall.
                isSensei = Random.Range(0, 4) == 0;
            }
        }
        else
        {
            isAmbush = false;
            isSensei = false;
        }

        // エンカウント
        yield return RPGSceneManager.BattleSystem.EncountEnemy(encounter, isAmbush, isSensei);

        if (RPGSceneManager.BattleManager.IsZenmetsu)
        {
            RPGSceneManager.InDungeon = false;
        }
        else
        {
            RPGSceneManager.SubMenu.ResetSubMenu();
            RPGSceneManager.MapManager.ActiveMap.PlayBGM();
        }

        yield return new WaitForSeconds(0.5f);
        animator.speed = 1;
    }
}
