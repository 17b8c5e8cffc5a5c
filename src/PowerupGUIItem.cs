/*
 * Drives one meter panel in a vertical stack of panels. Show places it off to the left of its
 * slot, and Update then slides it into place on every unpaused frame. SetValue scales the meter
 * against the largest value seen since Show. If the meter is still empty a tenth of a second after
 * a zero value, the panel slides back out, deactivates, and asks PowerupsGUI to drop it so the
 * other panels close up.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class PowerupGUIItem : MonoBehaviour
{
	private const float panelSpacing = 45;
	private const float moveSpeedX = 1000;
	private const float moveSpeedY = 300;
	/// <summary>
	/// Used both as the slide-in start in Show and as the slide-out offset set by WaitAndHide.
	/// </summary>
	private const float hiddenX = 180;

	public Image meterFill;

	private Vector3 basePos;
	private bool baseSet;
	private Vector3 target;
	private Vector3 hideModifier;
	private int rank;

	private float maxValue;

	public void Show (int rank)
	{
		if (!baseSet) //used this instead of start so powerups item can call start instead of awake
		{
			// The local position at the first Show is the rank-0 slot that every later target is
			// measured from.
			basePos = transform.localPosition;
			baseSet = true;
		}

		gameObject.SetActive(true);
		maxValue = 0;
		SetRank(rank);
		transform.localPosition = target + Vector3.left * hiddenX;
	}

	public void hide ()
	{
		gameObject.SetActive(false);
		SetRank(0);
	}

	public void SetRank (int rank)
	{
		this.rank = rank;
		// Each rank sits panelSpacing lower, so rank 2 targets 90 units below basePos.
		target = basePos + (rank * panelSpacing) * Vector3.down;
	}

	public void SetValue (float value)
	{
		// The largest value since Show becomes the full meter, so the first value shown fills it
		// completely.
		if (value >= maxValue)
		{
			maxValue = value;
		}

		meterFill.fillAmount = Mathf.Max(0,value/maxValue);

		if (meterFill.fillAmount == 0)
		{
			// The coroutine checks the fill again after waiting, so a value that refills the meter
			// in the meantime cancels the hide.
			StartCoroutine(WaitAndHide(.1f));
		}
		else
		{
			hideModifier = Vector3.zero;
		}
	}

	private IEnumerator WaitAndHide (float waitTime)
	{
		yield return new WaitForSeconds(waitTime);

		if (meterFill.fillAmount == 0)
		{
			hideModifier = Vector3.left * hiddenX;
		}
	}

	// Use this for initialization
	void Awake ()
	{
		maxValue = 0;
		SetRank(0);
		hide();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (GameData.gameState == GameState.PAUSED)
		{
			return;
		}

		var newTarget = target + hideModifier;

		if (transform.localPosition != newTarget)
		{
			transform.localPosition = new Vector3(Mathf.MoveTowards(transform.localPosition.x, newTarget.x, moveSpeedX * Time.deltaTime), Mathf.MoveTowards(transform.localPosition.y, newTarget.y, moveSpeedY * Time.deltaTime), newTarget.z);

			if (transform.localPosition == newTarget)
			{
				// Only a finished slide-out removes the panel; reaching the normal slot does not.
				if (hideModifier != Vector3.zero)
				{
					hideModifier = Vector3.zero;
					hide();
					PowerupsGUI.RemoveItem(this);
				}
			}
		}
	}
}
