/*
 * Grows the object from zero to its authored scale in 0.5 s with overshoot, waits 0.5 s, shrinks
 * it to zero in 0.3 s, then destroys its GameObject.
 */
using UnityEngine;
using DG.Tweening;

public class FailObjAni : MonoBehaviour
{
    Vector3 objScale;
    // Use this for initialization
    void Start()
    {
        objScale = this.gameObject.transform.localScale;
        this.gameObject.transform.localScale = Vector3.zero;

        this.gameObject.transform.DOScale(objScale, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            this.gameObject.transform.DOScale(0.0f, 0.3f).SetEase(Ease.InBack).SetDelay(0.5f).OnComplete(() =>
            {
                Destroy(this.gameObject);
            });
        });
    }
}
