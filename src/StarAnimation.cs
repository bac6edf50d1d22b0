using System.Collections;
using UnityEngine;
using System;

/// <summary>
/// Sprite-flipbook twinkle that waits a random time, plays every frame once, then jumps to a new
/// spot and repeats.
/// </summary>
public class StarAnimation : MonoBehaviour
{
	private SpriteRenderer myImg;

	// 애니 이미지 모음
	public Sprite[] aniSprSet;

	// 코루틴 변수
	private Coroutine AnimationRoutine;

	// 스타 반짝이는 최소 시간
	public float playAniMinTime = 5f;
	// 스타 반짝이는 최대 시간
	public float playAniMaxTime = 15f;

	// 반짝이는 이미지 교체 속도
	public float aniSpeed = 0.2f;

	// 위치 변경 범위
	public float randomMaxPos = 3.8f;

	void Start()
	{
		// 반짝이는 이미지
		myImg = gameObject.GetComponent<SpriteRenderer>();
		// 처음에는 이펙트 작동 X
		myImg.enabled = false;

		// 반짝임 동작 시작
		AnimationRoutine = StartCoroutine(PlayAnimation());
	}


	/// <summary>
	/// Re-arms itself at the end by starting a fresh coroutine, so the cycle runs until
	/// EndingAniStart or the object is stopped.
	/// </summary>
	IEnumerator PlayAnimation()
	{
		// 최소 대기시간과 최대 대기시간까지 무작위로 대기하고 다음 행동
		yield return new WaitForSeconds(UnityEngine.Random.Range(playAniMinTime, playAniMaxTime));

		// 첫번째 반짝임 이미지 설정
		myImg.sprite = aniSprSet[0];

		myImg.enabled = true;


		// Total visible time is aniSprSet.Length * aniSpeed, e.g. 5 frames at 0.2 s gives 1 s.
		for (int i = 0; i < aniSprSet.Length; i++)
		{
			myImg.sprite = aniSprSet[i];
			yield return new WaitForSeconds(aniSpeed);
		}

		myImg.enabled = false;

		// 이펙트 나타난 후 새로운 위치로 이동
		float xPos = UnityEngine.Random.Range(0, randomMaxPos);
		float yPos = UnityEngine.Random.Range(0, randomMaxPos);

		// Both coordinates fall in 0..randomMaxPos; z 0.5 keeps the star at a fixed depth.
		transform.position = new Vector3(xPos, yPos, 0.5f);

		// 반짝임 효과 재작동
		AnimationRoutine = StartCoroutine(PlayAnimation());
	}
	public void EndingAniStart()
	{
		// 현재 코루틴 중지
		StopCoroutine(AnimationRoutine);

		// 첫번째 사진 넣어줌
		myImg.sprite = aniSprSet[0];
		myImg.enabled = false;

		// Shorter waits and faster frames make the star twinkle almost continuously, about every
		// 0.3 to 0.5 s.
		playAniMinTime = 0.3f;
		playAniMaxTime = 0.5f;

		aniSpeed = 0.1f;

		// 바뀐 값으로 코루틴 다시 작동
		// 무한루프처럼 작동함
		AnimationRoutine = StartCoroutine(PlayAnimation());
	}
}
