using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// The loading image shown while the first cloud load runs; it fades out and turns itself off.
/// </summary>
public class LoadingObj : MonoBehaviour
{
    public Image loadingImg;

    public void CloseLoadingImg()
    {
        loadingImg.DOKill();
        loadingImg.DOFade(0.0f, 0.3f).OnComplete(() =>
        {
            this.gameObject.SetActive(false);
        });
    }
}
