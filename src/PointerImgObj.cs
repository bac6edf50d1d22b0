/*
 * On each enable, puts the RectTransform back at myStartPos and, after delayTime, tweens it by
 * myMovePos relative to its current position, repeating loopNum times.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PointerImgObj : MonoBehaviour
{

    RectTransform myPosition;

    public Vector2 myStartPos = Vector2.zero;
    public Vector2 myMovePos; 
    public float animTime = 1;
    public float delayTime;

    public int loopNum;

    private void OnEnable()
    {
        myPosition.DOKill();
        myPosition = this.gameObject.GetComponent<RectTransform>();
        myPosition.anchoredPosition= myStartPos;

        // A loopNum of -1 repeats forever; with the default Restart loop type, each cycle jumps
        // back and moves again.
        myPosition.DOLocalMove(myMovePos, animTime).SetLoops(loopNum).SetDelay(delayTime).SetRelative(true);
    }

    private void Update()
    {
    
    }
}
