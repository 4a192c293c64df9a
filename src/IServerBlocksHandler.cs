/*
 * Receivers told that the server blocks, with a message queue reason.
 */
using UnityEngine.EventSystems;

public interface IServerBlocksHandler : IEventSystemHandler {
	void OnServerBlocks(MessageQueue.ServerBlocksReason reason);
}
