/*
 * Pops its object in from scale 0 to 1 with an OutBack ease after delayTime, each time it is
 * enabled, and restores the image's alpha. Afterwards the object stays as it is, fades out over
 * 0.5 s after removeDelayTime when remove is set, or pulses between 1 and 1.1 forever when loop is
 * set. Loop takes precedence over remove.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class numberAni : MonoBehaviour
{
    Image myImage;

    public float delayTime;
    public bool remove;
    public float removeDelayTime;
    public bool loop;
    public float animTime = 1;

    private void OnEnable()
    {
        // Kills the tweens from an earlier enable, the image's fade too, so they do not fight the
        // restart from 0.
        this.gameObject.transform.DOKill();
        this.gameObject.transform.localScale = Vector2.zero;

        myImage = this.gameObject.GetComponent<Image>();
        myImage.DOKill();
        // Adding 1 to alpha undoes an earlier fade to 0 and keeps the tint's RGB.
        myImage.color = myImage.color + new Color(0,0,0,1) ;

        if (loop== false)
        {
            if (remove == false)
            {
                this.gameObject.transform.DOScale(1f, animTime).SetEase(Ease.OutBack).SetDelay(delayTime);
            }
            else
            {
                this.gameObject.transform.DOScale(1f, animTime).SetEase(Ease.OutBack).SetDelay(delayTime).OnComplete(() =>
                {
                    // Skips the fade if the object is no longer active when the pop-in ends.
                    if (this.gameObject.activeSelf == true)
                    {
                        this.gameObject.transform.DOKill();
                        myImage.DOKill();
                        myImage.DOFade(0, 0.5f).SetDelay(removeDelayTime);
                    }
                });
            }
        }else
        {
            this.gameObject.transform.DOScale(1, animTime).SetEase(Ease.OutBack).SetDelay(delayTime).OnComplete(()=> {
                if (this.gameObject.activeSelf == true)
                {
                    this.gameObject.transform.DOKill();
                    // Yoyo loops swing the scale from 1 to 1.1 and back every 0.6 s; -1 keeps it
                    // going until the next DOKill.
                    this.gameObject.transform.DOScale(1.1f, 0.3f).SetLoops(-1, LoopType.Yoyo);
                }
            });
        }
    }
}
