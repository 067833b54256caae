using UnityEngine;
using System.IO;

/*
 * One strand of a haircut, as SaveHair writes and reads it. A haircut file is a run of these records
 * until its end, each in this order: name (BinaryWriter string), length, p (4 x then y floats),
 * baseColor, tipColor, centerColor1, centerColor2 (each r, g, b, a bytes), curlFactor, frizzFactor,
 * isShaved. A name starts with its length byte, so SaveHair's PeekChar sees a record coming.
 */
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

	public static HairSaveData ReadFromBinary(BinaryReader r) {
		HairSaveData data = new HairSaveData();

		data.name = r.ReadString();
		data.length = r.ReadSingle();

		data.p = new Vector2[4];
		for (int i = 0; i < 4; i++) {
			float x = r.ReadSingle();
			float y = r.ReadSingle();
			data.p[i] = new Vector2(x, y);
		}

		data.baseColor = ReadColor(r);
		data.tipColor = ReadColor(r);
		data.centerColor1 = ReadColor(r);
		data.centerColor2 = ReadColor(r);

		data.curlFactor = r.ReadSingle();
		data.frizzFactor = r.ReadSingle();
		data.isShaved = r.ReadBoolean();

		return data;
	}

	public void WriteToBinary(BinaryWriter w) {
		w.Write(name);
		w.Write(length);

		for (int i = 0; i < 4; i++) {
			w.Write(p[i].x);
			w.Write(p[i].y);
		}

		WriteColor(w, baseColor);
		WriteColor(w, tipColor);
		WriteColor(w, centerColor1);
		WriteColor(w, centerColor2);

		w.Write(curlFactor);
		w.Write(frizzFactor);
		w.Write(isShaved);
	}

	private static Color32 ReadColor(BinaryReader r) {
		byte red = r.ReadByte();
		byte green = r.ReadByte();
		byte blue = r.ReadByte();
		byte alpha = r.ReadByte();
		return new Color32(red, green, blue, alpha);
	}

	private static void WriteColor(BinaryWriter w, Color32 c) {
		w.Write(c.r);
		w.Write(c.g);
		w.Write(c.b);
		w.Write(c.a);
	}
}
