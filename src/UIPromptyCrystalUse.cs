/*
 * Prompt offering crystals for missing gold or mana: OnPromptCrystalUsage stores the request and
 * shows the panel, then SpendCrystals or OnHideCrystalPrompt passes the stored amount, type and
 * callback to ResourceManager and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIPromptyCrystalUse : GameViewBehaviour, ICrystalUseHandler
{
	public GameObject coinObject;
	public GameObject manaObject;
	
	public Text coinCount;
	public Text manaCount;
	
	public Text crystalCountText;
	
	private int resourceCount;
	private ResourceManager.ResourceType resourceType;
	/// <summary>
	/// Callback of the latest prompt; the next prompt replaces it.
	/// </summary>
	private Action<bool> callback;
	
	public void SpendCrystals()
	{
		ResourceManager.GetSingleton().UseCrystalsForResources(resourceCount, resourceType, callback);
		animator.SetBool("showing", false);
	}
	
	public void OnHideCrystalPrompt()
	{
		ResourceManager.GetSingleton().CancelCrystals(callback);
		animator.SetBool("showing", false);
	}
	
	public void OnPromptCrystalUsage (int crystalCount, int amountOfResourcesLacking, ResourceManager.ResourceType type, Action<bool> callback)
	{
		this.callback = callback;
		
		// Asks listeners for a blur snapshot before the panel is shown.
		BroadcastToAllGameObjectsWithInterface<ITakeBlurSnapshotHandler>((x, y) => x.OnTakeBlurSnapshot());
		
		animator.SetBool("showing", true);
		
		resourceCount = amountOfResourcesLacking;
		resourceType = type;
		
		crystalCountText.text = crystalCount.ToString();
		
		//Show the icon and amount.
		switch (type)
		{
		// Only GOLD and MANA are handled; any other type leaves the icons and counts as they were.
		case ResourceManager.ResourceType.GOLD:
			coinObject.SetActive(true);
			manaObject.SetActive(false);
			coinCount.text = amountOfResourcesLacking.ToString();
			break;
		case ResourceManager.ResourceType.MANA:
			coinObject.SetActive(false);
			manaObject.SetActive(true);
			manaCount.text = amountOfResourcesLacking.ToString();
			break;
		}
	}
}
