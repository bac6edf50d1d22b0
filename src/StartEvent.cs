/*
 * Plays the main-menu intro. EventStart resets each element, curves the moon into place, fills
 * one, line and sketch in turn, pops in two and each scaleUpObjSet item, and then fills
 * starSetImg. EventSkip sets the moon, the three fills and scaleUpObjSet to their final state and
 * replays only the star fill. MainManager decides which of the two runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StartEvent : MonoBehaviour
{
    public RectTransform[] scaleUpObjSet;
    public RectTransform moonObj;

    public Image one;
    public Image line;
    public Image sketch;
    public Image two;

    public Image starSetImg;
    public void EventStart()
    {
        StartCoroutine(_EventStart());
    }

    public void EventSkip()
    {
        moonObj.anchoredPosition = new Vector2(0, 260);
        one.fillAmount = 1;
        line.fillAmount = 1;
        sketch.fillAmount = 1;

        for (int a = 0; a < scaleUpObjSet.Length; a++)
        {
            scaleUpObjSet[a].localScale = Vector3.one;
        }

        starSetImg.fillAmount = 0;

        StartCoroutine(StarSetAniStart());
    }



    IEnumerator StarSetAniStart()
    {
        // Steps of 0.02 every 0.02 s take 50 steps, so at least 1 s, and longer when waits round
        // up to whole frames.
        while (starSetImg.fillAmount < 1)
        {
            starSetImg.fillAmount += 0.02f;
            yield return new WaitForSeconds(0.02f);
        }
    }

    IEnumerator _EventStart()
    {
        one.fillAmount = 0;
        line.fillAmount = 0;
        sketch.fillAmount = 0;

        two.transform.localScale = Vector2.zero;

        for (int a = 0; a < scaleUpObjSet.Length; a++)
        {
            scaleUpObjSet[a].localScale = Vector3.zero;
        }

        starSetImg.fillAmount = 0;

        // The X and Y moves run together over 1 s, linear across and eased upward, so the moon
        // traces a curve to (0, 260).
        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(moonObj.DOAnchorPosX(0, 1).SetEase(Ease.Linear));
        mySequence.Insert(0, moonObj.DOAnchorPosY(260, 1).SetEase(Ease.OutQuad));

        yield return new WaitForSeconds(1f);

        // Each fill adds 0.1 per 0.01 s wait, so it takes 10 steps. A wait shorter than a frame
        // still lasts a frame, so each image takes about 10 frames.
        while (one.fillAmount < 1)
        {
            one.fillAmount += 0.1f;
            yield return new WaitForSeconds(0.01f);
        }

        while(line.fillAmount < 1)
        {
            line.fillAmount += 0.1f;
            yield return new WaitForSeconds(0.01f);
        }

        while (sketch.fillAmount < 1)
        {
            sketch.fillAmount += 0.1f;
            yield return new WaitForSeconds(0.01f);
        }

        // OutBack overshoots past scale 1 before it settles, which gives a pop.
        two.transform.DOScale(1, 0.7f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(0.5f);

        // Items start 0.3 s apart, so the star fill begins 0.3 * n s after the first item; for 5
        // items that is 1.5 s.
        for (int a = 0; a < scaleUpObjSet.Length; a++)
        {
            scaleUpObjSet[a].DOScale(1, 0.7f).SetEase(Ease.OutBack);
            yield return new WaitForSeconds(0.3f);
        }

        while (starSetImg.fillAmount < 1)
        {
            starSetImg.fillAmount += 0.02f;
            yield return new WaitForSeconds(0.02f);
        }
    }

}
