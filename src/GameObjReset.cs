/*
 * Every delayTime seconds, deactivates every object in gameObj, waits one frame, then reactivates
 * them all, which reruns their OnEnable logic. The coroutine restarts itself, so this repeats for
 * the component's lifetime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameObjReset : MonoBehaviour
{
    public GameObject[] gameObj;

    public float delayTime = 10;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(LoopStart());
    }

    IEnumerator LoopStart()
    {
        yield return new WaitForSeconds(delayTime);

        for (int a = 0; a < gameObj.Length; a++)
        {
            gameObj[a].SetActive(false);
        }

        // The one-frame gap puts the disable and the enable in separate frames.
        yield return null;

        for (int b = 0; b < gameObj.Length; b++)
        {
            gameObj[b].SetActive(true);
        }

        StartCoroutine(LoopStart());
    }

}
