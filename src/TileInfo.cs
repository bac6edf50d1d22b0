using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// One board cell: its grid position, open sides, target color and how many times the path has
/// crossed it.
/// </summary>
public class TileInfo : MonoBehaviour
{
	// 타일 이미지 받아오기	
	public SpriteRenderer myImage;

	// 타일 하나당 지나간 수
	public int clossNum;
	// 타일 하나당 지나간 수 최대치
	public int clossNumMax = 1;

	// 일단 전부 활성화
	public bool active = true;

	// 타일의 열린 부분
	public bool rightOn = true;
	public bool leftOn = true;
	public bool upOn = true;
	public bool downOn = true;

	// 타일의 x,y 좌표값 저장
	public int tileXpos;
	public int tileYpos;

	// 다 채워졌는지 저장하는 변수
	public bool fill;

	// 정답 색상
	public Color answerColor;
	// 바탕이미지의 기본 색상
	public Color startColor;

	/// <summary>
	/// Setting the count also updates fill: filled when it reaches clossNumMax, and cleared again
	/// if it drops below.
	/// </summary>
	public int ClossNum
	{
		get
		{
			return clossNum;
		}
		set
		{
			if (value >= clossNumMax)
			{
				// 다 채워짐 표시
				fill = true;
			}
			else
			{
				fill = false;
			}
			clossNum = value;
		}
	}
	public GameManager.PosSet PostMyPosition()
	{
		return new GameManager.PosSet(tileXpos, tileYpos);
	}

	// 타일 이미지 off
	public void TileActiveFalse(int _tileXpos, int _tileYpos)
	{
		myImage.color = Color.clear;
		active = false;

		tileXpos = _tileXpos;
		tileYpos = _tileYpos;
	}

	// 타일 이미지 On
	public void TileSetting(Color _answerColor, int _tileXpos, int _tileYpos)
	{
		// 타일 상태
		active = true;

		// 정답 색상
		answerColor = _answerColor;

		// 타일의 색상은 바탕이미지의 기본 색으로 설정
		myImage.color = startColor;

		// 타일의 위치 설정
		tileXpos = _tileXpos;
		tileYpos = _tileYpos;
	}

	// 새로운 타일이 들어올 수 있는지 없는지 체크
	public bool PossibleIn(GameManager.DIRECTION dir)
	{
		// A move DOWN arrives at this tile's top, so entry checks the side opposite the move
		// direction.
		if (dir == GameManager.DIRECTION.DOWN && upOn == true) return true;
		if (dir == GameManager.DIRECTION.UP && downOn == true) return true;
		if (dir == GameManager.DIRECTION.LEFT && rightOn == true) return true;
		if (dir == GameManager.DIRECTION.RIGHT && leftOn == true) return true;
		return false;
	}

	public bool PossibleOut(GameManager.DIRECTION dir)
	{
		// Leaving checks the side that faces the move direction.
		if (dir == GameManager.DIRECTION.DOWN && downOn == true) return true;
		if (dir == GameManager.DIRECTION.UP && upOn == true) return true;
		if (dir == GameManager.DIRECTION.LEFT && leftOn == true) return true;
		if (dir == GameManager.DIRECTION.RIGHT && rightOn == true) return true;
		return false;
	}

	// 채우기 성공시 정답 색상으로 타일 색상을 바꿔줌
	public void ClearTileSetting()
	{
		// (이전 색상 변경이 남아있을 수 있으니) 트윈 종료
		myImage.DOKill();

		// 정답 색상으로 변경
		myImage.DOColor(answerColor, 0.3f);
	}
}
