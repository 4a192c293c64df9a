/*
 * Animated fill bar for one resource: OnResourceChanged sets the target and range, Update eases
 * the shown value toward the target and draws it as a fill fraction, a label and a capped marker,
 * and an insufficient-resource event fires an animator trigger.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIResourceBar : GameViewBehaviour, IInsufficientResourceHandler, IResourceChangedHandler
{
	public GameViewData.Resource resource;
	public Image image;
	public Text label;
	
	private bool firstValueReceived = false;
	private float currentValue = 0;
	private float targetValue = 0;
	private float minimumValue = 0;
	private float maximumValue = 0;
	
	public Image cappedSprite;
	
	public float maxDeltaPerSecond = 1;
	
	void Awake()
	{
		base.Awake();
		if (image == null)
		{
			image = GetComponent<Image>();
		}
	}
	
	public bool AmIInterestedIn(GameViewData.Resource resource)
	{
		return resource == this.resource;
	}
	public void OnResourceChanged (GameViewData.Resource resource, float oldValue, float newValue, float minimumValue, float maximumValue)
	{
		targetValue = newValue;
		
		// The first value is shown at once instead of animating up from zero.
		if (!firstValueReceived)
		{
			currentValue = targetValue;
			firstValueReceived = true;
		}
		
		this.minimumValue = minimumValue;
		this.maximumValue = maximumValue;
	}
	
	public void OnInsufficientResource (GameViewData.Resource resourceType, float currentValue, float requiredValue)
	{
		if (animator != null)
			animator.SetTrigger("insufficient");
	}
	
	void Update()
	{
		// Speed scales with the range: with a range of 0 to 1000 and maxDeltaPerSecond 1, the bar
		// moves 1000 units per second, so a full bar fills in one second whatever its size.
		currentValue = Mathf.MoveTowards(currentValue, targetValue, maxDeltaPerSecond * (maximumValue - minimumValue) * Time.deltaTime);
		
		image.fillAmount = Mathf.InverseLerp(minimumValue, maximumValue, currentValue);
		if (label != null)
			label.text = "" + Mathf.RoundToInt(currentValue);
		
		if (cappedSprite != null)
		{
			cappedSprite.enabled = currentValue >= maximumValue;
		}
	}
}
