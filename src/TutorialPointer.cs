/*
 * Pops the pointer in to scale 0.2 after a 1 s delay. Every 0.2 s it fades in while
 * gameManager.posList is empty and out once the list has entries. isImgOn stops a fade from
 * restarting while the state is unchanged.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TutorialPointer : MonoBehaviour
{
	public GameManager gameManager;
	public SpriteRenderer myImg;
	public bool isImgOn = false;
	void Start()
	{
		transform.localScale = Vector3.zero;
		transform.DOScale(new Vector3(0.2f, 0.2f, 1f), 1f).SetEase(Ease.OutBack).SetDelay(1f);
		StartCoroutine(TutorialStart());
	}

	IEnumerator TutorialStart()
	{
		yield return new WaitForSeconds(0.2f);

		if (gameManager.posList.Count != 0 && isImgOn == true)
		{
			isImgOn = false;
			myImg.DOKill();
			myImg.DOFade(0, 0.5f);
		}
		else if (gameManager.posList.Count == 0 && isImgOn == false)
		{
			isImgOn = true;
			myImg.DOKill();
			myImg.DOFade(1, 0.5f);
		}

		StartCoroutine(TutorialStart());
	}
}
