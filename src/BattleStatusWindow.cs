using UnityEngine;

/// <summary>
/// パーティ全員のステータス表示です。戦闘画面と呪文メニューで使います。<br/>
/// statusItems[i] shows BattleManager.Party[i]; an empty slot's row is hidden.
/// </summary>
public class BattleStatusWindow : MonoBehaviour
{
    [SerializeField] private RPGSceneManager RPGSceneManager;
    [SerializeField] private BattleStatusItem[] statusItems = new BattleStatusItem[5];

    /// <summary>
    /// Run when the party may have changed: sets every row up again, then fills it.
    /// </summary>
    public void InitializeStatus()
    {
        BattlePlayer[] party = RPGSceneManager.BattleManager.Party;
        for (int i = 0; i < statusItems.Length; i++)
        {
            bool isMember = i < party.Length && party[i] != null;
            statusItems[i].gameObject.SetActive(isMember);
            if (isMember)
            {
                statusItems[i].ResetParameter(party[i]);
            }
        }
        UpdateStatus();
    }

    /// <summary>
    /// Run after HP, MP or a condition changed.
    /// </summary>
    public void UpdateStatus()
    {
        BattlePlayer[] party = RPGSceneManager.BattleManager.Party;
        for (int i = 0; i < statusItems.Length && i < party.Length; i++)
        {
            if (party[i] != null)
            {
                statusItems[i].UpdateParameter(party[i]);
            }
        }
    }
}
