/*
 * Holds a list-button reference; its Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SuccessObjAni : MonoBehaviour
{
	public Transform goListBtn;
	void Start()
	{

	}
	void Update()
	{

	}
}
