/*
 * Serializable record linking an animation name to a sound name and a delay.
 */
using UnityEngine;
using System;
         
[System.Serializable]
public class CharacterSoundInfo
{
    public String animationName;
    public String soundName;
    public float delay;
}
