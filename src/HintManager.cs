using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Hint button for one stage: three graded hints, unlocked by ad removal or by a rewarded ad saved
/// per stage.
/// </summary>
public class HintManager : MonoBehaviour
{
	public GameManager gameManager;

	// 힌트 배열
	public char[] hintChar;

	// 힌트 1번 선택시 사용되는 길이
	public int hint1Num;
	// 힌트 2번 선택시 사용되는 길이
	public int hint2Num;
	// 힌트 3번 선택시 사용되는 길이
	public int hint3Num;

	// 힌트 버튼
	public Image hintBtnImg;
	public GameObject hintOffImgSet;
	public Image hintOnNumImg;
	public Sprite hintOffImg;
	public Sprite hintOnImg;
	public Sprite[] hintNumSet;

	private string hintKey;
	private int currentHintNum = 3;

	private Coroutine HintRoutine;

	private IEnumerator Start()
	{
		// 버튼 먹통 설정
		hintBtnImg.transform.gameObject.GetComponent<Button>().interactable = false;

		// 첫 번째 화면, GPGS로그인 시 버튼 작동
		yield return null;
		// Three frames of waiting before the Purchaser delegate is hooked up and the stage data is
		// read.
		yield return null;
		yield return null;

		Singleton<Purchaser>.GetInstance.HintSettingDelegate = null;
		// Replaces any previous handler so only this scene's instance reacts to a hint purchase.
		Singleton<Purchaser>.GetInstance.HintSettingDelegate = HintFreeSetting;



		hintKey = Singleton<DataBase>.GetInstance.curStage + "_Hint";


		hintChar = gameManager.hintArr;


		// For 12 hint characters: first hint 4, second 8, third 10.
		hint1Num = hintChar.Length / 3;
		hint2Num = hint1Num * 2;
		hint3Num = hintChar.Length - 2;


		if (PlayerPrefs.HasKey("AdOff"))
		{
			// 광고 제거한 유저
			HintOnSetting();
		}
		else if (PlayerPrefs.HasKey(hintKey))
		{
			// 이미 보상 광고를 본 스테이지
			HintOnSetting();
		}
		else
		{
			// 그 외
			HintOffSetting();
		}

		yield return new WaitForSeconds(3f);
		// Button stays locked for 3 s after setup.
		hintBtnImg.transform.gameObject.GetComponent<Button>().interactable = true;
	}

	IEnumerator BtnInteractableSetting()
	{
		yield return new WaitForSeconds(3f);
		// 버튼 다시 활성화
		hintBtnImg.transform.gameObject.GetComponent<Button>().interactable = true;
	}
	/// <summary>
	/// Purchase callback: unlocks hints only if they are still locked, then applies the ad block.
	/// </summary>
	public void HintFreeSetting()
	{
		if (hintOffImgSet.activeSelf == true)
		{
			HintOnSetting();
		}
		// 광고 제거하는 부분
		gameManager.AdBlockPanelSet();
	}
	// 힌트 초기 설정(힌트 그림, 광고 O)
	void HintOffSetting()
	{
		hintBtnImg.sprite = hintOffImg;
		hintOffImgSet.SetActive(true);
		hintOnNumImg.enabled = false;
		StartCoroutine(BtnInteractableSetting());
	}

	// 힌트 그림, 광고 X, 해당 스테이지에서 광고X
	void HintOnSetting()
	{
		hintBtnImg.sprite = hintOnImg;
		hintOffImgSet.SetActive(false);
		hintOnNumImg.enabled = true;

		// Resets to three hints whenever hints are unlocked, which GetHint also does after each
		// ad.
		hintOnNumImg.sprite = hintNumSet[3];
		currentHintNum = 3;
		StartCoroutine(BtnInteractableSetting());
	}

	void HintStart()
	{
		StartCoroutine(HintBtnTouchBlock());

		// Once all three are used, further presses keep giving the largest hint.
		if (currentHintNum != 0)
		{
			if (currentHintNum == 3)
			{
				gameManager.GetHint(hint1Num);
			}
			else if (currentHintNum == 2)
			{
				gameManager.GetHint(hint2Num);

			}
			else if (currentHintNum == 1)
			{
				gameManager.GetHint(hint3Num);
			}

			currentHintNum--;
			hintOnNumImg.sprite = hintNumSet[currentHintNum];
		}
		else
		{
			gameManager.GetHint(hint3Num);
		}

		// 흔들어서 표시
		hintOnNumImg.rectTransform.DOJumpAnchorPos(hintOnNumImg.rectTransform.anchoredPosition, 6, 1, 0.5f);
	}

	IEnumerator HintBtnTouchBlock()
	{
		hintBtnImg.transform.gameObject.GetComponent<Button>().interactable = false;
		yield return new WaitForSeconds(1f);
		hintBtnImg.transform.gameObject.GetComponent<Button>().interactable = true;
	}

	void GetHint()
	{
		// 힌트 광고 On
		// 해당 Key 값 저장
		PlayerPrefs.SetInt(hintKey, 1);
		PlayerPrefs.Save();

		HintOnSetting();
		HintStart();
	}

	public void OnClickEvent()
	{
		// 버튼 클릭 효과음
		Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);


		// 이미 광고 제거한 유저
		if (PlayerPrefs.HasKey("AdOff"))
		{
			HintStart();
		}
		// 이미 보상 광고를 봤을 때
		else if (PlayerPrefs.HasKey(hintKey))
		{
			HintStart();
		}
		else
		{
			// 광고보여주는 함수 호출
			Singleton<GPGSMng>.GetInstance.ShowHintInterstitialAd();
			// 광고가 실패 혹은 종료 시점을 찾지 못하여 0.3초 후에 GetHint() 호출
			Invoke("GetHint", 0.3f);
		}
	}
}
