/*
 * Event-system contract that lets an object report whether it is valid.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public interface IPreValidatedObject : IEventSystemHandler
{
	bool IsValid();
}
