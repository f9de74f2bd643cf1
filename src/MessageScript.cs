/*
 * Floating message: it fades in at 3 alpha per second, stays fully visible for 0.5 s, then fades
 * out. It then disables itself and goes back to GameSceneUIMain's DisableMessages pool, drifting
 * up 5 units per second the whole time. OnEnable resets its state for each reuse.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageScript : MonoBehaviour
{
	//links
	public RectTransform ThisTrans;
	public CanvasGroup CG;
	public Text TextElement;

	//temp
	Vector3 TempVector = Vector3.zero;

	//data
	private float WaitTimer;

	//states
	public enum State { Up, Down }
	private State CurrentState;

	void OnEnable()
	{
		CG.alpha = 0f;

		WaitTimer = 0f;

		CurrentState = State.Up;
	}

	void Update()
	{
		if (CurrentState == State.Up)
		{
			CG.alpha = Mathf.MoveTowards(CG.alpha, 1f, Time.deltaTime * 3f);

			// The exact comparison works because MoveTowards lands exactly on its target.
			if (CG.alpha == 1f)
			{
				WaitTimer += Time.deltaTime;
				if (WaitTimer >= 0.5f)
				{
					CurrentState = State.Down;
				}
			}
		}
		else
		{
			CG.alpha = Mathf.MoveTowards(CG.alpha, 0, Time.deltaTime * 3f);

			if (CG.alpha == 0)
			{
				GameSceneUIMain.Instance.DisableMessages.Add(gameObject);
				gameObject.SetActive(false);
			}
		}

		TempVector = ThisTrans.position;
		TempVector.Set(TempVector.x, TempVector.y + (Time.deltaTime * 5f), TempVector.z);
		ThisTrans.position = TempVector;
	}
}
