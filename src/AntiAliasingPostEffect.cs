/*
 * Holds a material reference assigned in the Inspector and has no behaviour of its own.
 */
using UnityEngine;

public class AntiAliasingPostEffect : MonoBehaviour 
{
	public Material ssaa;
}
