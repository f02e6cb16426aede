using UnityEngine;

/// <summary>
/// Base of the cards shown on selection screens: slides a card to a new place over a few frames.
/// </summary>
public class SelectionCard : MonoBehaviour
{
	public float mfMoveTime = 0.25f;

	private bool mbMoving;

	private bool mbScaling;

	private bool mbDestroyOnArrival;

	private float mfMoveTimer;

	private float mfScaleTimer;

	private Vector3 mvMoveStart;

	private Vector3 mvMoveTarget;

	private Vector3 mvScaleStart;

	private Vector3 mvScaleTarget;

	/// <summary>
	/// Moves to a local position; with destroy set, the card is destroyed when it arrives.
	/// </summary>
	public void StartMove(Vector3 localTarget, bool destroy = false)
	{
		mvMoveStart = transform.localPosition;
		mvMoveTarget = localTarget;
		mfMoveTimer = 0.0f;
		mbMoving = true;
		mbDestroyOnArrival = destroy;
	}

	/// <summary>
	/// Moves to a world position, used to bring an enlarged card to the centre and back; the card
	/// animation does the scaling itself.
	/// </summary>
	public void StartScale(Vector3 worldTarget)
	{
		mvScaleStart = transform.position;
		mvScaleTarget = worldTarget;
		mfScaleTimer = 0.0f;
		mbScaling = true;
	}

	public void Update()
	{
		if (mbMoving)
		{
			mfMoveTimer += Time.deltaTime;
			transform.localPosition = Vector3.Lerp(mvMoveStart, mvMoveTarget, mfMoveTimer / mfMoveTime);
			if (mfMoveTimer >= mfMoveTime)
			{
				mbMoving = false;
				if (mbDestroyOnArrival)
				{
					Destroy(gameObject);
					return;
				}
			}
		}

		if (mbScaling)
		{
			mfScaleTimer += Time.deltaTime;
			transform.position = Vector3.Lerp(mvScaleStart, mvScaleTarget, mfScaleTimer / mfMoveTime);
			if (mfScaleTimer >= mfMoveTime)
			{
				mbScaling = false;
			}
		}
	}
}
