/*
 * Enemy target picker that raises its canvases above others while active, lowers them again when
 * inactive, and reopens on the remembered enemy target.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class BattleTargetMenuRoot : MenuRoot
{
    protected override void OnIsActive()
    {
        // Sorting order is 999 while the menu is active and 10 when it is not.
        SetLayer(999);
    }

    protected override void OnIsDeactive()
    {
        SetLayer(10);
    }

    void SetLayer(int order)
    {
        // Passing true includes inactive children, so canvases enabled later already carry the
        // order.
        Canvas[] canvases = GetComponentsInChildren<Canvas>(true);

        foreach (Canvas canvas in canvases)
        {
            canvas.sortingOrder = order;
        }

        // A SortingGroup must be on this same object.
        gameObject.GetComponent<SortingGroup>().sortingOrder = order;
    }

    protected override void ResetIndex()
    {
        base.ResetIndex();

        if (GameManager.IsRememberCommand)
        {
            int party = RPGSceneManager.BattleSystem.NowInputtingParty;
            Index = RPGSceneManager.BattleManager.Party[party].PreInputCommand.TargetEnemy;
        }
    }
}
