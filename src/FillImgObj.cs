/*
 * Reveals a Filled-type Image each time its object is enabled. OnEnable resets it to opaque white
 * at zero fill, FillDelay waits fillDelayTime and then, for horizontal or vertical fill methods,
 * hands off to FillStart, which grows the fill frame by frame and can fade the full image out.
 * Other fill methods, and the sprite named in FillDelay, stay at zero fill.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class FillImgObj : MonoBehaviour
{
    public float fillSpeed=1;

    Image myImage;

    private void OnEnable()
    {
        myImage = this.gameObject.GetComponent<Image>();
        // Stops a fade still running from an earlier enable, so it cannot override the color reset
        // on the next line.
        myImage.DOKill();
        myImage.color = new Color(1,1,1,1);

        if (myImage.type == Image.Type.Filled)
        {
            // Only filled images are animated; other image types get the color reset and nothing
            // else.
            myImage.fillAmount = 0;
            StartCoroutine(FillDelay());
        }
    }

    IEnumerator FillDelay()
    {
        yield return new WaitForSeconds(fillDelayTime);


        if(myImage.sprite.name != "howto(spacing)")
        { 
            if (myImage.fillMethod == Image.FillMethod.Horizontal || myImage.fillMethod == Image.FillMethod.Vertical)
            {
                StartCoroutine(FillStart());
            }
        }

    }

    IEnumerator FillStart()
    {
        yield return null;

        // One step per frame, scaled by fillSpeed. At fillSpeed 1 a full fill takes about 1 s.
        // Image clamps fillAmount to 1, where the recursion stops and the full image may fade out.
        if (myImage.fillAmount < 1)
        {
            myImage.fillAmount += Time.deltaTime * fillSpeed;
            StartCoroutine(FillStart());
        }
        else if (myImage.fillAmount == 1)
        {
            // With remove set, the image fades to alpha 0 over 0.5 s after removeDelayTime;
            // otherwise it stays full.
            if(remove == true)
            {
                yield return new WaitForSeconds(removeDelayTime);
                myImage.DOColor(new Color(1, 1, 1, 0), 0.5f);
                yield break;
            }
        }
       
    }

    public float fillDelayTime;

    public float removeDelayTime;

    public bool remove = false;
}
