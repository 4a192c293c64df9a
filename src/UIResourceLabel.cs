/*
 * Numeric counterpart of the resource bar: it counts the shown number toward the latest value from
 * OnResourceChanged and fires the insufficient trigger.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIResourceLabel : GameViewBehaviour, IInsufficientResourceHandler, IResourceChangedHandler
{
	public GameViewData.Resource resource;
	public Text label;
	
	private bool firstValueReceived = false;
	private float currentValue = 0;
	private float targetValue = 0;
	
	public float maxDeltaPerSecond = 1;
	
	void Awake()
	{
		base.Awake();
		if (label == null)
		{
			label = GetComponent<Text>();
		}
	}

	public bool AmIInterestedIn(GameViewData.Resource resource)
	{
		return resource == this.resource;
	}
	public void OnResourceChanged (GameViewData.Resource resource, float oldValue, float newValue, float minimumValue, float maximumValue)
	{
		targetValue = newValue;
		// The first value is shown at once.
		if (!firstValueReceived)
		{
			firstValueReceived = true;
			currentValue = targetValue;
		}
	}
	
	void Update()
	{
		// Unlike the bar, the speed is in plain units per second with no range scaling: with
		// maxDeltaPerSecond 1, going from 10 to 20 takes ten seconds.
		currentValue = Mathf.MoveTowards(currentValue, targetValue, maxDeltaPerSecond * Time.deltaTime);
		label.text = "" + Mathf.RoundToInt(currentValue);
	}

	public void OnInsufficientResource (GameViewData.Resource resourceType, float currentValue, float requiredValue)
	{
		if (animator != null)
		{
			animator.SetTrigger("insufficient");
		}
	}
}
