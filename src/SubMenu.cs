/*
 * Drives the field sub-menu cursor, which has two rows per party member: a race-skill row and a
 * class-skill row. It also keeps the displayed player image matched to the selection. The Index
 * setter wraps around the cursor positions and skips inactive ones. CursorMove animates the cursor
 * to the new row and SetCursorPos then snaps it into place. ResetSubMenu and UpdateSubMenu refresh
 * every member row and then reassign Index to itself, so the selection moves off any row that has
 * just become inactive.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class SubMenu : MonoBehaviour
{
    [SerializeField]
    RPGSceneManager RPGSceneManager;
    [SerializeField]
    SubMenuItem[] subMenuItems;

    [SerializeField]
    TextMeshKeyIcon textMesh;
    [SerializeField]
    TextMeshKeyIcon textMeshCusor;

    [SerializeField]
    GameObject[] cursorPos;
    [SerializeField]
    GameObject cursor;
    [SerializeField]
    AudioClip cursorMoveSE;
    [SerializeField]
    TextMeshProUGUI mapName;

    private int _index;

    /// <summary>
    /// Rows are paired per member. For example, Index 5 is member 2's class-skill row, since 5 / 2
    /// = 2 and 5 % 2 = 1.
    /// </summary>
    public BattlePlayer BattlePlayer => RPGSceneManager.BattleManager.Party[Index / 2];
    public int PartyNum => Index / 2;
    public bool IsSelectedRaceSkill => Index % 2 == 0;

    int Index
    {
        get
        {
            return _index;
        }
        set
        {
            // When IsZenmetsu is set, the value is stored as is, without wrapping or skipping.
            if (RPGSceneManager.BattleManager.IsZenmetsu)
            {
                _index = value;
                return;
            }
            int index = value;
            // The search direction comes from comparing the new value with the old index. For
            // example, Index-- from 0 gives -1, which wraps to the last position and then searches
            // upward past inactive rows.
            bool forward = value >= _index;
            while (true)
            {
                if (index < 0)
                {
                    index = cursorPos.Length - 1;
                }
                else if (index >= cursorPos.Length)
                {
                    index = 0;
                }

                if (cursorPos[index].activeInHierarchy)
                {
                    break;
                }
                if (forward)
                {
                    // 下
                    index += 1;
                }
                else
                {
                    // 上
                    index -= 1;
                }
            }

            _index = index;
        }
    }

    private void SetCursorPos()
    {
        cursor.gameObject.SetActive(!RPGSceneManager.BattleManager.IsZenmetsu);
        cursor.transform.position = new Vector3(cursor.transform.position.x, cursorPos[Index].transform.position.y, cursor.transform.position.z);
        RPGSceneManager.Player.SetImage(subMenuItems[Index / 2].PlayerImages);
    }

    public BattlePlayer TopCharacter => subMenuItems[Index / 2].BattlePlayer;

    public IEnumerator CursorMove(bool forward)
    {
        AudioManager.PlaySE(cursorMoveSE);
        if (forward)
        {
            Index++;
        }
        else
        {
            Index--;
        }

        float target = cursorPos[Index].transform.position.y;
        // The cursor moves in steps of one third of the distance. Going from y 0 to y -90 steps by
        // -30 and stops after two steps, when 30 remains, and SetCursorPos snaps the rest.
        float delta = (target - cursor.transform.position.y) / 3;

        do
        {
            cursor.transform.position += ((Vector3.up) * delta);
            yield return null;
        } while (!(Mathf.Abs(target - cursor.transform.position.y) <= Mathf.Abs(delta)));

        SetCursorPos();
    }

    public void InitSubMenu()
    {
        ResetSubMenu();
        Index = _index;
        SetCursorPos();
    }

    public void ResetSubMenu()
    {
        // Each text is assigned to itself, which only has an effect through the text property's
        // setter.
        textMesh.text = textMesh.text;
        textMeshCusor.text = textMeshCusor.text;
        for (int i = 0; i < subMenuItems.Length; i++)
        {
            subMenuItems[i].InitStatus(i, RPGSceneManager);
        }
        // Reassigning Index runs the wrap-and-skip logic again, after InitStatus may have hidden
        // rows.
        Index = Index;
        SetCursorPos();

        mapName.text = RPGSceneManager.MapManager.MapName + "\r\n" + RPGSceneManager.MapManager.FloorName;

        RPGSceneManager.MapManager.UpdateTrapVisual(RPGSceneManager.ActiveMap);
    }

    public void UpdateSubMenu()
    {
        for (int i = 0; i < subMenuItems.Length; i++)
        {
            subMenuItems[i].UpdateStatus();
        }

        Index = Index;
        SetCursorPos();
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
