/*
 * Makes the game run five times faster through LeftSideUIMain while the pointer is held on this
 * object, and restores normal speed on release.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SpeedButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public void OnPointerDown(PointerEventData eventData)
	{
	
		LeftSideUIMain.Instance.SpeedIncrese ();


	}

	public void OnPointerUp(PointerEventData eventData)
	{

		LeftSideUIMain.Instance.SpeedNormal ();

	}
}
