/*
 * Reference type holding a single mutable Vector3 field.
 */
using UnityEngine;

public class Point
{
	public Vector3 p;
}
