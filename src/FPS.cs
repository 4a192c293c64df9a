/*
 * Holds two float fields and has no behavior of its own.
 */
using UnityEngine;
public class FPS: MonoBehaviour
{
    float deltaTime = 0.0f;

	float last;
}
