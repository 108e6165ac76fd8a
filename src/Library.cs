/*
 * Menu for the library counter, which puts the greeting text back in the shared message box
 * whenever the menu returns to its first root.
 */
using UnityEngine;

public class Library : Menu
{
    public TextMeshKeyIcon Message;

    protected override void ChangeMenuItem(MenuRoot menuRoot)
    {
        base.ChangeMenuItem(menuRoot);
        if (menuRoot == FirstMenuRoot)
        {
            Message.text = "ビリジア「しらべものですかっ？」";
        }
    }

}
