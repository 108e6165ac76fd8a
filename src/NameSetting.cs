/*
 * Runs the naming screen as a coroutine. It shows the character's battle sprite, hands the default
 * name to the text input root, and keeps the menu open until that root sets IsEnableNext. It then
 * copies the typed name into InputName for the caller to read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NameSetting : MonoBehaviour
{
    [SerializeField] Menu Menu;
    [SerializeField] SpriteRenderer spriteRenderer;
    [SerializeField] TextInputMenuRoot textInputMenuRoot;
    public string InputName { get; set; }

    public IEnumerator Open(PlayerImages playerImages=null ,string defaultName="")
    {
        if (playerImages != null)
        {
            spriteRenderer.sprite = playerImages.Battle;
        }
        textInputMenuRoot.CharaNameDefault = defaultName;
        textInputMenuRoot.IsEnableNext = false;
        // If the menu closes before IsEnableNext is set, the outer loop reopens it, so the name
        // cannot be skipped.
        while (!textInputMenuRoot.IsEnableNext)
        {
            Menu.Open();
            // Moves straight into the current item's target root.
            Menu.NextMenuRoot(Menu.CurrentMenuObj, Menu.CurrentMenuObj.CurrentItem.MoveTargetObj);
            while (Menu.gameObject.activeInHierarchy)
            {
                yield return null;
                if (textInputMenuRoot.IsEnableNext)
                {
                    break;
                }
            }
        }
        AudioManager.PlayDecideSE();
        Menu.Close();
        InputName = textInputMenuRoot.CharaName;
    }

    void Start()
    {

    }

    void Update()
    {
        
    }
}
