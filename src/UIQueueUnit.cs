/*
 * One row of a launch queue: SetUnit shows the ammo type's localized name and count and stores a
 * callback, which DeQueue calls with that type.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIQueueUnit : GameViewBehaviour
{
	private AerialLauncher.AmmoType ammoType;
	public Text unitName;
	public Text countLabel;
	
	private Action<AerialLauncher.AmmoType> dequeueCallback;
	
	public void SetUnit(AerialLauncher.AmmoType ammoType, int count, Action<AerialLauncher.AmmoType> dequeueCallback)
	{
		this.ammoType = ammoType;
		// The key uses the lower-cased enum name.
		unitName.text = GetLocalizedText("unit." + ammoType.ToString().ToLower() + ".name");
		countLabel.text = "" + count;
		
		this.dequeueCallback = dequeueCallback;
	}
	
	public void DeQueue()
	{
		dequeueCallback(ammoType);
	}
}
