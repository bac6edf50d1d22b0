/*
 * Shows a score of up to six digits, with one Image per decimal place and each digit's sprite
 * picked from num by its value. Start hides every place, then draws the score saved in
 * PlayerPrefs. Later NumChange calls redraw only the places whose digit changed, each with a short
 * pop-in scale tween.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ScoreBoard : MonoBehaviour
{
	// 6자리 숫자
	public Image num1Img;
	public Image num10Img;
	public Image num100Img;
	public Image num1000Img;
	public Image num10000Img;
	public Image num100000Img;

	// 위치 변경을 위한 편법
	public RectTransform num1Rect;
	public RectTransform num10Rect;
	public RectTransform num100Rect;
	public RectTransform num1000Rect;
	public RectTransform num10000Rect;
	public RectTransform num100000Rect;

	/// <summary>
	/// Indexed by digit value, so it must hold sprites for 0 through 9.
	/// </summary>
	public Sprite[] num;

	// 점수 숫자
	int myScore = 99999999;

	void Start()
	{
		// 시작시에 0점이 나오는 부분 제거
		num100000Img.enabled = false;
		num10000Img.enabled = false;
		num1000Img.enabled = false;
		num100Img.enabled = false;
		num10Img.enabled = false;
		num1Img.enabled = false;

		NumChange(PlayerPrefs.GetInt("Score"));
	}
	public void NumChange(int score)
	{
		// The comparison uses the unclamped score, so 1200000 followed by 1300000 runs again even
		// though both display 999999.
		if (score == myScore)
		{
			// 점수가 같을 때 변경 필요 X
			return;
		}
		else
		{
			myScore = score;
		}


		if (score > 999999)
		{
			score = 999999;
		}

		num100000Img.enabled = true;
		num10000Img.enabled = true;
		num1000Img.enabled = true;
		num100Img.enabled = true;
		num10Img.enabled = true;
		num1Img.enabled = true;

		// Leading places are hidden: 345 hides the 100000, 10000 and 1000 images. The ones place
		// is never hidden, so 0 shows as a single 0.
		if (score < 100000)
		{
			num100000Img.enabled = false;
		}
		if (score < 10000)
		{
			num10000Img.enabled = false;
		}
		if (score < 1000)
		{
			num1000Img.enabled = false;
		}
		if (score < 100)
		{
			num100Img.enabled = false;
		}
		if (score < 10)
		{
			num10Img.enabled = false;
		}

		// Only a place whose sprite differs is animated. DOKill stops a running scale tween before
		// restarting from 0.6. For example, going from 345 to 350 redraws the tens (4 to 5) and
		// the ones (5 to 0).
		if (num100000Img.sprite != num[(score / 100000) % 10])
		{
			num100000Rect.DOKill();
			num100000Rect.localScale = new Vector3(0.6f, 0.6f, 1);
			num100000Rect.DOScale(1f, 0.2f).SetEase(Ease.OutBack);
			num100000Img.sprite = num[(score / 100000) % 10];
		}

		if (num10000Img.sprite != num[(score / 10000) % 10])
		{
			num10000Rect.DOKill();
			num10000Rect.localScale = new Vector3(0.6f, 0.6f, 1);
			num10000Rect.DOScale(1f, 0.2f).SetEase(Ease.OutBack);
			num10000Img.sprite = num[(score / 10000) % 10];
		}

		if (num1000Img.sprite != num[(score / 1000) % 10])
		{
			num1000Rect.DOKill();
			num1000Rect.localScale = new Vector3(0.6f, 0.6f, 1);
			num1000Rect.DOScale(1f, 0.2f).SetEase(Ease.OutBack);
			num1000Img.sprite = num[(score / 1000) % 10];
		}

		if (num100Img.sprite != num[(score / 100) % 10])
		{
			num100Rect.DOKill();
			num100Rect.localScale = new Vector3(0.6f, 0.6f, 1);
			num100Rect.DOScale(1f, 0.2f).SetEase(Ease.OutBack);
			num100Img.sprite = num[(score / 100) % 10];
		}

		if (num10Img.sprite != num[(score / 10) % 10])
		{
			num10Rect.DOKill();
			num10Rect.localScale = new Vector3(0.6f, 0.6f, 1);
			num10Rect.DOScale(1f, 0.2f).SetEase(Ease.OutBack);
			num10Img.sprite = num[(score / 10) % 10];
		}

		if (num1Img.sprite != num[(score) % 10])
		{
			num1Rect.DOKill();
			num1Rect.localScale = new Vector3(0.6f, 0.6f, 1);
			num1Rect.DOScale(1f, 0.2f).SetEase(Ease.OutBack);
			num1Img.sprite = num[(score) % 10];
		}
	}
}
