/*
 * Inspector-editable record pairing a Transform with min and max limits.
 */
using UnityEngine;

[System.Serializable]
public class AngleLimitNode
{
	public Transform Transform;
	public float min;
	public float max;
}
