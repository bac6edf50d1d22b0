/*
 * Runs a pinch-zoom tutorial overlay that pops in, loops its zoom images, and closes once the
 * player zooms the board. OnEnable scales it up from zero after a 2 s delay and starts two
 * self-restarting coroutines. ZoomTutorialStart cycles the images, and ChangeTutorial pins the
 * overlay to the game panel's screen position each frame and watches the board's scale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TutorialObj : MonoBehaviour
{
	// 공 게임 보드를 보여주기 위함
	public GameObject gamePanel;
	public GameObject gameBoard;
	public GameManager gameManager;
	public RectTransform objSet;

	// 줌 튜토리얼 이미지 부분
	public Image handImg;
	public Sprite zoomOutHand;
	public Sprite zoomInHand;

	public Image zoomOutImg1;
	public Image zoomOutImg2;
	public Image zoomInImg1;
	public Image zoomInImg2;

	public Image zoomText;

	Coroutine myRoutine;
	Coroutine tutorialManager;
	private void OnEnable()
	{
		transform.localScale = new Vector3(0, 0, 0);
		transform.DOScale(new Vector3(1, 1, 1), 1f).SetEase(Ease.OutBack).SetDelay(2f);
		myRoutine = StartCoroutine(ZoomTutorialStart());
		tutorialManager = StartCoroutine(ChangeTutorial());
	}
	IEnumerator ChangeTutorial()
	{
		yield return null;
		// 공의 보드 위치 보여주기 위함
		gameObject.transform.position = Camera.main.WorldToScreenPoint(gamePanel.transform.position);
		// An x scale above 1.05 counts as zoomed; both loops stop and the fade-out begins.
		if (gameBoard.transform.localScale.x > 1.05f)
		{
			StopAllCoroutines();
			TutorialClose();
			yield break;
		}
		// Deactivating the GameObject would stop its coroutines in any case; this check avoids
		// starting a new link while inactive.
		if (gameObject.activeSelf)
		{
			tutorialManager = null;
			tutorialManager = StartCoroutine(ChangeTutorial());
		}
	}
	void TutorialClose()
	{
		// Image children fade to transparent white over 0.5 s and deactivate the overlay on
		// completion. Text children only fade, so an Image child is what turns the object off.
		for (int i = 0; i < objSet.transform.childCount; i++)
		{
			Image tempImg = objSet.transform.GetChild(i).GetComponent<Image>();
			Text tempText = objSet.transform.GetChild(i).GetComponent<Text>();

			if (tempImg != null)
				tempImg.DOColor(new Color(1, 1, 1, 0), 0.5f).OnComplete(() => gameObject.SetActive(false));
			else if (tempText != null)
				tempText.DOColor(new Color(1, 1, 1, 0), 0.5f);
		}
	}
	// ========================================  Start & Finish  ========================================  //
	private IEnumerator ZoomTutorialStart()
	{
		// One cycle lasts 2.5 s: only the hand shows, then one zoom-out image after 0.5 s, the
		// second after another 0.5 s. Then the hand swaps and both zoom-in images plus the text
		// show for 1 s before the cycle restarts.
		handImg.enabled = true;

		handImg.sprite = zoomOutHand;

		zoomOutImg1.enabled = false;
		zoomOutImg2.enabled = false;
		zoomInImg1.enabled = false;
		zoomInImg2.enabled = false;

		zoomText.enabled = false;

		yield return new WaitForSeconds(0.5f);

		zoomOutImg1.enabled = true;   // IN - ON
		zoomOutImg2.enabled = false; // OUT - OFF
		zoomInImg1.enabled = false;    // IN - OFF
		zoomInImg2.enabled = false;  // OUT -OFF

		yield return new WaitForSeconds(0.5f);

		zoomOutImg1.enabled = true;   // IN - ON
		zoomOutImg2.enabled = true;  // OUT - ON
		zoomInImg1.enabled = false;    // IN - OFF
		zoomInImg2.enabled = false;  // OUT - OFF

		yield return new WaitForSeconds(0.5f);

		handImg.sprite = zoomInHand;

		zoomOutImg1.enabled = false;  // IN - OFF
		zoomOutImg2.enabled = false;  // OUT - OFF
		zoomInImg1.enabled = true;     // IN - ON
		zoomInImg2.enabled = true;    // OUT - ON

		zoomText.enabled = true;

		yield return new WaitForSeconds(1f);

		myRoutine = null;
		myRoutine = StartCoroutine(ZoomTutorialStart());
	}
}
