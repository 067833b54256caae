using UnityEngine;
using System.IO;

public class HairSaveData {
	public string name;
	public float length;
	public Vector2[] p;
	public Color32 baseColor;
	public Color32 tipColor;
	public Color32 centerColor1;
	public Color32 centerColor2;
	public float curlFactor;
	public float frizzFactor;
	public bool isShaved;

	public static HairSaveData ReadFromBinary(BinaryReader r) { return null; }
	public void WriteToBinary(BinaryWriter w) { }
}
