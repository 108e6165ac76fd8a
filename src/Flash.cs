/*
 * Plays short full-screen flashes as coroutines by showing and hiding one UI image, with optional
 * sound. Each coroutine saves the canvas sorting layer and, when a player is given, moves the
 * canvas onto that player's layer. The saved layer is put back only at the coroutine's last step,
 * so the coroutine must run to the end for the layer to be restored.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

public class Flash : MonoBehaviour
{
    [SerializeField]
    private Image image;
    [SerializeField] 
    private AudioClip magicSE;
    [SerializeField] 
    private AudioClip poisonSE;
    [SerializeField] 
    private Canvas canvas;

    void Start()
    {
        // The image starts hidden and is shown only during a flash.
        image.gameObject.SetActive(false);
    }
    /// <summary>
    /// 魔法で光る処理
    /// </summary>
    /// <param name="color">指定しなければデフォルト色で光る</param>
    /// <param name="player">使用してる人間</param>
    /// <returns></returns>
    public IEnumerator FlashMagic(Color color = default,Player player = null,bool playSe = true)
    {
        int sort = canvas.sortingLayerID;
        if (player != null)
        {
            canvas.sortingLayerID = player.LayerID;
        }

        if (playSe)
        {
            AudioManager.PlaySE(magicSE);
        }

        yield return new WaitForSeconds(0.2F);

        // default(Color) is transparent black (0,0,0,0), so passing that exact color also gives
        // the default gray, which is 117/255 on each channel and fully opaque.
        if (color == default)
        {
            image.color = new Color(117f/255f,117f/255f,117f/255f,1);
        }
        else
        {
            image.color = color;
        }
        // Two blinks of 0.2 s on and 0.25 s off. With the 0.2 s lead-in and the 0.8 s tail,
        // FlashMagic lasts about 1.9 s.
        for (int i = 0; i < 2; i++)
        {
            image.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.2F);
            image.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.25F);
        }

        yield return new WaitForSeconds(0.8F);

        canvas.sortingLayerID = sort;
    }

    public IEnumerator FlashPoison(Player player)
    {
        int sort = canvas.sortingLayerID;
        if (player != null)
        {
            canvas.sortingLayerID = player.LayerID;
        }
        // The poison flash has no delay before the sound and shows black for 0.1 s.
        AudioManager.PlaySE(poisonSE);
        image.color = Color.black;
        image.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.1F);
        image.gameObject.SetActive(false);
        canvas.sortingLayerID = sort;
    }
    public IEnumerator FlashOne(Player player)
    {
        int sort = canvas.sortingLayerID;
        if (player != null)
        {
            canvas.sortingLayerID = player.LayerID;
        }
        // FlashOne is a single white flash of 0.25 s with no sound.
        image.color = Color.white;
        image.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.25F);
        image.gameObject.SetActive(false);
        canvas.sortingLayerID = sort;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
