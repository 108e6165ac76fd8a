/*
 * Plays a sound when its object is enabled and destroys the object once the animation it started
 * on has finished playing, or as soon as the object is disabled.
 */
using UnityEngine;

public class AnimationDestroy : MonoBehaviour
{
    private float mLength;
    private float mCur;
    [SerializeField]
    private AudioClip SE;
    private void Start()
    {

        var anim = GetComponent<Animator>();
        // Reads the length of the animator state active in the first frame, on layer 0.
        mLength = anim.GetCurrentAnimatorStateInfo(0).length;

        mCur = 0.0f;
    }
    private void OnEnable()
    {
        AudioManager.PlaySE(SE);
    }
    private void OnDisable()
    {
        Destroy(gameObject);
    }
    void Update()
    {
        mCur += Time.deltaTime;

        // Allows a margin of three frames after the clip length before the object is destroyed.
        if (mCur > mLength + Time.deltaTime * 3)
            Destroy(gameObject);
    }
}
