/*
 * Grid-based movement, facing, animation triggers and camera following, shared by the player and
 * NPCs. Pos and PosFloat convert between cell coordinates and the transform position through a
 * fixed offset of (0.5, 0.6875). MoveCo handles one direction request as either a turn in place, a
 * door opening, a wall bump, or a smooth step into the next cell followed by MoveEvent. The
 * animation methods only set triggerName, and Update passes it to the Animator when it changes.
 * isMoving keeps a second request from acting while one is in progress.
 */
using System.Collections;
using UnityEngine;

public class CharacterBase : MonoBehaviour
{
    protected RPGSceneManager rpgSceneManager;
    /// <summary>
    /// The scene object named "RPGScene" is looked up on first use and then cached.
    /// </summary>
    protected RPGSceneManager RPGSceneManager { get { if (rpgSceneManager == null) { rpgSceneManager = GameObject.Find("RPGScene").GetComponent<RPGSceneManager>(); } return rpgSceneManager; } }

    [SerializeField] private float speedCamera;
    protected Animator animator;

    [SerializeField] protected float speed = 3f;
    protected Animator Animator { get { if (animator == null) { animator = GetComponent<Animator>(); } return animator; } }

    private static readonly string stopFront = "StopFrontTrigger";
    private static readonly string moveFront = "MoveFrontTrigger";
    private static readonly string stopBack = "StopBackTrigger";
    private static readonly string moveBack = "MoveBackTrigger";
    private static readonly string stopLR = "StopLRTrigger";
    private static readonly string moveLR = "MoveLRTrigger";
    /// <summary>
    /// Update compares these two, so setting the same trigger twice in a row fires the Animator
    /// only once.
    /// </summary>
    private string triggerName = null;
    private string oldTriggerName = null;


    protected Map.Mass massData;
    protected Map.Mass massDataCurrent;
    protected Map.Mass massDataFront;


    protected bool isPlayer = false;

    [SerializeField] protected bool isMoving = false;

    /// <summary>
    /// This is set after pausing in front of a closed trap, so the next request in that direction
    /// skips the pause.
    /// </summary>
    private bool isMovingToTrap;



    // ****************************************
    // 16ドットキャラの場合の画像
    // ****************************************
    public PlayerImages PlayerImages;
    [SerializeField] protected SpriteRenderer FieldFrontA;
    [SerializeField] protected SpriteRenderer FieldFrontB;
    [SerializeField] protected SpriteRenderer FieldFrontC;
    [SerializeField] protected SpriteRenderer FieldLeftD;
    [SerializeField] protected SpriteRenderer FieldLeftE;
    [SerializeField] protected SpriteRenderer FieldBackF;
    [SerializeField] protected SpriteRenderer FieldBackG;
    [SerializeField] protected SpriteRenderer FieldBackH;
    public bool IsMoving { get { return isMoving; } }

    protected Vector3Int directionBuf;

    /// <summary>
    /// A null argument keeps the current image set, and if none was ever assigned no sprite
    /// changes. All eight renderers must be assigned.
    /// </summary>
    public void SetImage(PlayerImages images = null)
    {
        if (images != null)
        {
            PlayerImages = images;
        }
        if (PlayerImages == null) { return; }


        FieldFrontA.sprite = PlayerImages.FieldFrontA;
        FieldFrontB.sprite = PlayerImages.FieldFrontB;
        FieldFrontC.sprite = PlayerImages.FieldFrontC;
        FieldLeftD.sprite = PlayerImages.FieldLeftD;
        FieldLeftE.sprite = PlayerImages.FieldLeftE;
        FieldBackF.sprite = PlayerImages.FieldBackF;
        FieldBackG.sprite = PlayerImages.FieldBackG;
        FieldBackH.sprite = PlayerImages.FieldBackH;
    }

    /// <summary>
    /// The layer is read from FieldFrontA alone, and SetLayer keeps all eight renderers equal.
    /// </summary>
    public int GetLayer { get { return FieldFrontA.sortingLayerID; } }
    public void SetLayer(int id)
    {
        FieldFrontA.sortingLayerID = id;
        FieldFrontB.sortingLayerID = id;
        FieldFrontC.sortingLayerID = id;
        FieldLeftD.sortingLayerID = id;
        FieldLeftE.sortingLayerID = id;
        FieldBackF.sortingLayerID = id;
        FieldBackG.sortingLayerID = id;
        FieldBackH.sortingLayerID = id;
    }

    // 現在向いてる向き
    public Vector3Int PlayerDirection { get; set; }

    protected Vector3 targetPos;

    // 移動先の整数
    public Vector3Int TargetPosInt
    {
        get
        {
            // Each component is truncated by the int cast, toward zero.
            return new Vector3Int((int)targetPos.x, (int)targetPos.y, 0);
        }
    }

    public Vector3Int TargetPosIntOld;

    public Vector3Int Pos
    {
        get
        {
            // For example, cell (3, 2) is stored as transform (3.5, 2.6875), which reads back as
            // (3, 2).
            return new Vector3Int((int)PosFloat.x, (int)PosFloat.y, 0);
        }
        set
        {
            transform.position = value + new Vector3(0.5f, 1f - 5f / 16f, 0f);
        }
    }

    /// <summary>
    /// These are the same offsets as Pos, without truncation, so a character mid-step has
    /// fractional values.
    /// </summary>
    public Vector3 PosFloat { 
        get 
        {
            return transform.position - new Vector3(0.5f, 1f - 5f / 16f, 0f);
        } 
        set 
        {
            transform.position = value + new Vector3(0.5f, 1f - 5f / 16f, 0f);
        }
    }

    protected virtual void Start()
    {
        PlayerDirection = new Vector3Int(0, -1, 0);
    }

    protected virtual void Update()
    {
        // The trigger fires only when triggerName differs from the last one sent.
        if (triggerName != oldTriggerName)
        {
            Animator.SetTrigger(triggerName);
            oldTriggerName = triggerName;
        }
    }

    /// <summary>
    /// Making targetPos and TargetPosIntOld equal marks the character as standing still, which is
    /// what NPC.InspectNPC checks.
    /// </summary>
    public void SetPosition(Vector3Int pos)
    {
        Pos = pos;
        targetPos = pos;
        TargetPosIntOld = pos;

        if (isPlayer)
        {
            SetCamera();
        }
    }

    public IEnumerator SetDirection(float waitTime, Vector3Int direction)
    {
        yield return new WaitForSeconds(waitTime);
        PlayerDirection = direction;
        StopAnime(PlayerDirection);
    }


    // キャラの移動処理
    protected IEnumerator MoveCo(Vector3Int direction)
    {
        // A zero request only resets the idle pose, and only when no move is running.
        if (direction == Vector3Int.zero)
        {
            if (!isMoving)
            {
                StopAnime(PlayerDirection);
            }

            yield break;
        }

        // 移動中の場合は次の移動向きを保存しておく
        if (isMoving)
        {
            // The buffered direction is not replayed. It only affects the turn check on later
            // calls.
            directionBuf = direction;
            yield break;
        }

        massData = RPGSceneManager.ActiveMap.GetMassData(Pos + direction);

        // trapが空いてないときはちょっと待ってから扉を開け始める
        if (!isMovingToTrap && PlayerDirection == direction && massData.trapTile != null && !massData.trap.IsOpen)
        {
            StopAnime(PlayerDirection);
            yield return new WaitForSeconds(0.25f);
            isMovingToTrap = true;
            yield break;
        }

        // A new direction first only turns the character. For example, a character facing down
        // that is asked to go right turns right, and a second request to go right walks. isMoving
        // stays true during the 0.05 s wait so that requests arriving then are only buffered.
        if (PlayerDirection != direction && directionBuf != direction)
        {
            // プレイヤーは進行方向を向かせてからちょっと移動を待つ
            isMoving = true;
            PlayerDirection = direction;
            directionBuf = direction;
            StopAnime(PlayerDirection);
            yield return new WaitForSeconds(0.05f);
            isMoving = false;
        }
        else if (massData.isDoor && isPlayer)
        {
            isMoving = true;
            PlayerDirection = direction;
            directionBuf = direction;
            StopAnime(PlayerDirection);
            yield return RPGSceneManager.MapManager.OpenDoor(Pos + direction);
            isMoving = false;

        }
        else if (!IsMovable(massData))
        {
            // A blocked move plays the walk animation at half speed, and only the player waits for
            // the HitWall call.
            isMoving = true;
            PlayerDirection = direction;
            directionBuf = direction;
            HitAnime(PlayerDirection);
            if (isPlayer)
            {
                yield return RPGSceneManager.MapManager.HitWall(Pos + direction);
            }
            isMoving = false;
        }
        else
        {
            isMoving = true;
            isMovingToTrap = false;
            PlayerDirection = direction;
            directionBuf = direction;

            MoveAnime(PlayerDirection);
            // The subclass hook runs before any motion, while the character is still on its old
            // cell.
            MovingEvent(PlayerDirection);

            targetPos = PosFloat + (Vector3)direction;

            while (true)
            {
                if ((targetPos - PosFloat).magnitude < speed * Time.deltaTime)
                {
                    // The final position snaps exactly onto the cell, so TargetPosInt and
                    // TargetPosIntOld match again.
                    PosFloat = targetPos;
                    TargetPosIntOld = TargetPosInt;
                    SetCamera();
                    break;
                }

                PosFloat += (Vector3)direction * speed * Time.deltaTime;
                SetCamera();

                yield return null;
            }


            // While the player's MoveEvent runs, NPC wandering skips moving, because MoveNPC
            // checks IsMovableNPC.
            if (isPlayer) { RPGSceneManager.IsMovableNPC = false; }
            yield return MoveEvent();
            if (isPlayer) { RPGSceneManager.IsMovableNPC = true; }


            // isMoving is cleared only after MoveEvent completes, so no new step starts during the
            // event.
            isMoving = false;
        }
    }

    protected virtual void MovingEvent(Vector3Int dir) { /* NPCで上書き */}

    /// <summary>
    /// NPC overrides this to use isMovableNPC.
    /// </summary>
    protected virtual bool IsMovable(Map.Mass mass)
    {
        return mass.isMovable;
    }

    public virtual IEnumerator MoveEvent()
    {
        yield return null;
    }

    /// <summary>
    /// Only the player moves the camera. Field maps glide toward a fixed screen position, and other
    /// maps follow directly.
    /// </summary>
    protected void CameraMove()
    {
        if (!isPlayer)
        {
            return;
        }

        Vector3Int newCameraPos = Vector3Int.zero;

        if (RPGSceneManager.ActiveMap.gameObject.CompareTag("Field"))
        {
            // Adding 800, a multiple of 16, keeps the division positive for coordinates down to
            // -808, so it floors rather than truncating toward zero. The extra 8 shifts the
            // boundaries by half a screen. For example, any x from 8 to 23 gives 16 + 6 = 22, and
            // x from -8 to 7 gives 6.
            newCameraPos.x = (Pos.x + 808) / 16 * 16 - 800 + 6;
            newCameraPos.y = (Pos.y + 808) / 16 * 16 - 800;
            newCameraPos.z = 0;

            // The camera moves at most speedCamera world units per second and stays at z = -10.
            Camera.main.transform.position = Vector3.MoveTowards(
                Camera.main.transform.position,
                RPGSceneManager.ActiveMap.Grid.CellToWorld(newCameraPos) + Vector3.forward * -10f,
                speedCamera * Time.deltaTime);
        }
        else
        {
            Camera.main.transform.position
                = transform.position
                + Vector3.forward * -10f
                + (Vector3)new Vector3Int(6, 0, 0);

        }

    }

    public void SetCamera()
    {
        if (!isPlayer)
        {
            return;
        }

        // Subtracting 0.1875 from the transform's y, which is cell + 0.6875, centres the camera on
        // cell + 0.5. The x value is cell + 6.5.
        Camera.main.transform.position = new Vector3(transform.position.x + 6f, transform.position.y - 0.1875f, -10f);
    }

    public void StopAnimation()
    {
        StopAnime(PlayerDirection);
    }

    // 16ドットキャラのアニメ処理
    protected void MoveAnime(Vector3Int direction)
    {
        Animator.speed = 1f;

        // Right reuses the left-facing animation, mirrored by a negative x scale. A diagonal or
        // zero direction leaves both the scale and the trigger unchanged.
        if (direction.x == 1 && direction.y == 0)
        {
            transform.localScale = new Vector2(-1, 1f);
            triggerName = moveLR;
        }
        else if (direction.x == -1 && direction.y == 0)
        {
            transform.localScale = new Vector2(1f, 1f);
            triggerName = moveLR;
        }
        else if (direction.x == 0 && direction.y == 1)
        {
            transform.localScale = new Vector2(1f, 1f);
            triggerName = moveBack;
        }
        else if (direction.x == 0 && direction.y == -1)
        {
            transform.localScale = new Vector2(1f, 1f);
            triggerName = moveFront;
        }
    }

    // 16ドットキャラのアニメ処理
    protected void StopAnime(Vector3Int direction)
    {
        // This resets the speed that HitAnime halved or StopMotion zeroed.
        Animator.speed = 1f;

        if (direction.x == 1 && direction.y == 0)
        {
            transform.localScale = new Vector2(-1, 1f);
            triggerName = stopLR;
        }
        else if (direction.x == -1 && direction.y == 0)
        {
            transform.localScale = new Vector2(1f, 1f);
            triggerName = stopLR;
        }
        else if (direction.x == 0 && direction.y == 1)
        {
            transform.localScale = new Vector2(1f, 1f);
            triggerName = stopBack;
        }
        else if (direction.x == 0 && direction.y == -1)
        {
            transform.localScale = new Vector2(1f, 1f);
            triggerName = stopFront;
        }
    }

    // 16ドットキャラのアニメ処理
    protected void HitAnime(Vector3Int direction)
    {
        // The bump reuses the walk triggers at half speed.
        Animator.speed = 0.5f;

        if (direction.x == 1 && direction.y == 0)
        {
            transform.localScale = new Vector2(-1, 1f);
            triggerName = moveLR;
        }
        else if (direction.x == -1 && direction.y == 0)
        {
            transform.localScale = new Vector2(1f, 1f);
            triggerName = moveLR;
        }
        else if (direction.x == 0 && direction.y == 1)
        {
            transform.localScale = new Vector2(1f, 1f);
            triggerName = moveBack;
        }
        else if (direction.x == 0 && direction.y == -1)
        {
            transform.localScale = new Vector2(1f, 1f);
            triggerName = moveFront;
        }
    }

    // 足音再生とかするタイミングで使用
    public void StopMotion()
    {
        // The animation stays frozen until the next MoveAnime, StopAnime or HitAnime restores its
        // speed.
        Animator.speed = 0f;
    }
}
