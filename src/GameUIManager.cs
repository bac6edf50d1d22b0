/*
 * Drives the stage UI. At start it fits the orthographic camera to the screen's height/width ratio
 * and starts a one-second ad timer that counts into the shared DataBase singleton. It then fades
 * in the level and chapter images chosen from DataBase. SuccessPanelOn runs when the stage is
 * cleared: it blocks touches, shows the success effects, posts score achievements, types out the
 * image name and slides the list button up. After 1.6 s it stops the ad timer, decides whether to
 * show an interstitial ad, and enables the button.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameUIManager : MonoBehaviour
{

	public GameManager gameManager;
	public Camera mainCamera;

	// 스테이지 난이도 표현 이미지
	public Image levelTextImg;
	/// <summary>
	/// Which of these three goes into levelTextImg depends on DataBase curMap; for any other value
	/// the image keeps the sprite it already had.
	/// </summary>
	public Sprite easyLevelSpr;
	public Sprite normalLevelSpr;
	public Sprite hardLevelSpr;

	// 챕터 이름 이미지
	public Image chapterTextImg;

	// 성공 이미지
	public GameObject SuccessBgObj;
	public GameObject SuccessObj;

	// 텍스트 애니메이션을 줌
	public Text clueText;

	// 리스트 버튼
	public Transform goListBtn;


	/// <summary>
	/// World-space anchors, converted to screen points with Camera.main each time the success panel
	/// opens, so the UI lands over the same world spot at any resolution.
	/// </summary>
	public Transform clueTextPos;
	public Transform goListPos;

	// 광고 카운트 펑션
	private Coroutine AdCountFunc;

	// 화면 터치 블락 오브젝트
	public GameObject noTouchPanel;

	/// <summary>
	/// Both images start at alpha 0, so the sprite swap after the one-frame wait is not seen; the
	/// fade to alpha 1 over 0.5 s only begins after the new sprites are sized.
	/// </summary>
	private IEnumerator Start()
	{
		ViewSizeCheck();
		AdCountFunc = StartCoroutine(AdViewCount());
		// 난이도 표현, 챕터 표현 부분 처음에는 투명하게 설정
		levelTextImg.color = new Color(1f, 1f, 1f, 0f);
		chapterTextImg.color = new Color(1f, 1f, 1f, 0f);

		yield return null;
		// 난이도 별 이미지 변경
		if (Singleton<DataBase>.GetInstance.curMap == DataBase.LEVEL.EASY)
		{
			levelTextImg.sprite = easyLevelSpr;
		}
		else if (Singleton<DataBase>.GetInstance.curMap == DataBase.LEVEL.NORMAL)
		{
			levelTextImg.sprite = normalLevelSpr;
		}
		else if (Singleton<DataBase>.GetInstance.curMap == DataBase.LEVEL.HARD)
		{
			levelTextImg.sprite = hardLevelSpr;
		}
		// SetNativeSize resizes the image to the new sprite's pixel size, since the three level
		// sprites need not match.
		levelTextImg.SetNativeSize();

		// 챕터 이름 스프라이트 변경
		chapterTextImg.sprite = Singleton<DataBase>.GetInstance.curChapterNameSpr;
		chapterTextImg.SetNativeSize();

		// 0.5초동안 스르륵 표시
		levelTextImg.DOFade(1, 0.5f);
		chapterTextImg.DOFade(1, 0.5f);
	}
	/// <summary>
	/// Relaunches itself every second and adds one to adTimeCount until it reaches adViewMaxTime,
	/// so the count tracks seconds spent, capped at that maximum. The handle is reassigned each
	/// time so that StopCoroutine in _SuccessPanelOn stops the current link.
	/// </summary>
	private IEnumerator AdViewCount()
	{
		yield return new WaitForSeconds(1f);
		if (Singleton<DataBase>.GetInstance.adTimeCount < DataBase.adViewMaxTime)
		{
			Singleton<DataBase>.GetInstance.adTimeCount++;

			AdCountFunc = null;
			AdCountFunc = StartCoroutine(AdViewCount());
		}
		else yield break;
	}
	private void ViewSizeCheck()
	{
		float width = Screen.width;
		float height = Screen.height;

		// For example, a 1080x1920 portrait screen gives 1.78, which is above 1.61, so y is 2 and
		// the size is 5; an 800x1280 screen gives 1.6 and takes the next branch with size 4.8.
		float heightWidthRate = height / width;

		// 세로/가로 비율 1.61 초과
		if (heightWidthRate > 1.61f)
		{
			// 카메라 위치
			mainCamera.transform.position = new Vector3(2.5f, 2f, -20);
			// 카메라 줌 위치
			mainCamera.orthographicSize = 5f;
		}
		// 세로/가로 비율 1.51 초과
		else if (heightWidthRate > 1.51f)
		{
			// 카메라 위치
			mainCamera.transform.position = new Vector3(2.5f, 2.1f, -20);
			// 카메라 줌 위치
			mainCamera.orthographicSize = 4.8f;

		}
		// 세로/가로 비율 1.343 초과
		else if (heightWidthRate > 1.3433334f)
		{
			// 카메라 위치
			mainCamera.transform.position = new Vector3(2.5f, 2.1f, -20);
			// 카메라 줌 위치
			mainCamera.orthographicSize = 4.8f;
		}
		// 그 외 비율
		else
		{
			// 카메라 위치
			mainCamera.transform.position = new Vector3(2.5f, 2.1f, -20);
			// 카메라 줌 위치
			mainCamera.orthographicSize = 4.8f;
		}
	}

	/// <summary>
	/// Public entry point; the sequence runs as a coroutine so the caller does not wait for it.
	/// </summary>
	public void SuccessPanelOn()
	{
		StartCoroutine(_SuccessPanelOn());
	}

	IEnumerator _SuccessPanelOn()
	{
		noTouchPanel.SetActive(true);

		// 이펙트 부분 On
		SuccessBgObj.SetActive(true);
		// Fades the background sprite to white over 1 s.
		SuccessBgObj.GetComponent<SpriteRenderer>().DOColor(Color.white, 1.0f);

		// 이전 점수볼 확인해서 업적 추가
		GoogleAchievementsSetting();

		// 적절한 효과음 On
		Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_Game_Clear);

		// SuccessObj appears 0.1 s after the background.
		yield return new WaitForSeconds(0.1f);

		// 이미지, 텍스트 On
		SuccessObj.SetActive(true);

		// Cleared so DOText types the name in from empty, starting 0.5 s later and taking 0.5 s.
		clueText.text = string.Empty;
		clueText.transform.position = Camera.main.WorldToScreenPoint(clueTextPos.position);

		// 0.5 초 후에 시작
		clueText.DOText(gameManager.imageName, 0.5f).SetDelay(0.5f);

		// 이동 시작
		goListBtn.position = Camera.main.WorldToScreenPoint(goListPos.position) - new Vector3(0, 1000f, 0);
		// The button slides up from 1000 pixels below its target over 1 s after a 0.5 s delay, and
		// stays non-interactable until the end of this coroutine.
		goListBtn.GetComponent<Button>().interactable = false;
		goListBtn.transform.DOMove(Camera.main.WorldToScreenPoint(goListPos.position), 1f).SetEase(Ease.OutQuad).SetDelay(0.5f);


		// Waits for the button tween (0.5 s delay plus 1 s move) plus the earlier 0.1 s wait.
		yield return new WaitForSeconds(1f + 0.5f + 0.1f);
		// 광고 코루틴 종료
		StopCoroutine(AdCountFunc);

		// Called after the counter is stopped, so adTimeCount holds its final value here.
		ShowAd();

		goListBtn.GetComponent<Button>().interactable = true;
	}
	/// <summary>
	/// Order matters. If adClearCount has reached adViewMaxClearCount, an ad shows regardless of
	/// time. Otherwise, under adViewMinTime seconds no ad shows, and at adViewMaxTime one does.
	/// Between those, an ad shows only if adClearCount has reached adViewMinClearCount. No counter
	/// is reset here.
	/// </summary>
	private void ShowAd()
	{
		// 클리어한 스테이지가 6단계 이상일 때 광고 표시
		if (Singleton<DataBase>.GetInstance.adClearCount >= DataBase.adViewMaxClearCount)
		{
			Singleton<GPGSMng>.GetInstance.ShowInterstitialAd();
		}
		else if (Singleton<DataBase>.GetInstance.adTimeCount < DataBase.adViewMinTime)
		{
			return;
		}
		else if (Singleton<DataBase>.GetInstance.adTimeCount >= DataBase.adViewMaxTime)
		{
			Singleton<GPGSMng>.GetInstance.ShowInterstitialAd();
		}
		else if (Singleton<DataBase>.GetInstance.adClearCount >= DataBase.adViewMinClearCount)
		{
			Singleton<GPGSMng>.GetInstance.ShowInterstitialAd();
		}
	}
	private void GoogleAchievementsSetting()
	{
		// PlayerPrefs returns 0 when "Score" has never been saved.
		int score = PlayerPrefs.GetInt("Score");

		// Each threshold is tested separately rather than in an else-if chain, so one call posts
		// every achievement whose threshold the score meets, not only the highest.
		if (score >= DataBase.level10Score)
		{
			Singleton<GPGSMng>.GetInstance.PostAchievement("ACHIEVEMENT_ID_SCORE_37000");
		}
		if (score >= DataBase.level9Score)
		{
			Singleton<GPGSMng>.GetInstance.PostAchievement("ACHIEVEMENT_ID_SCORE_30000");
		}
		if (score >= DataBase.level8Score)
		{
			Singleton<GPGSMng>.GetInstance.PostAchievement("ACHIEVEMENT_ID_SCORE_25000");
		}
		if (score >= DataBase.level7Score)
		{
			Singleton<GPGSMng>.GetInstance.PostAchievement("ACHIEVEMENT_ID_SCORE_20000");
		}
		if (score >= DataBase.level6Score)
		{
			Singleton<GPGSMng>.GetInstance.PostAchievement("ACHIEVEMENT_ID_SCORE_15000");
		}
		if (score >= DataBase.level5Score)
		{
			Singleton<GPGSMng>.GetInstance.PostAchievement("ACHIEVEMENT_ID_SCORE_10000");
		}
		if (score >= DataBase.level4Score)
		{
			Singleton<GPGSMng>.GetInstance.PostAchievement("ACHIEVEMENT_ID_SCORE_5000");
		}
		if (score >= DataBase.level3Score)
		{
			Singleton<GPGSMng>.GetInstance.PostAchievement("ACHIEVEMENT_ID_SCORE_2000");
		}
		if (score >= DataBase.level2Score)
		{
			Singleton<GPGSMng>.GetInstance.PostAchievement("ACHIEVEMENT_ID_SCORE_500");
		}
		if (score >= DataBase.level1Score)
		{
			Singleton<GPGSMng>.GetInstance.PostAchievement("ACHIEVEMENT_ID_SCORE_1");
		}
	}
}
