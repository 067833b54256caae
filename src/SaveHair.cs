/*
 * Saves and loads haircuts as back-to-back HairSaveData binary records. An optional on-screen
 * button writes every hair of the CharacterHolder on the SetupScene object to hair.txt in
 * persistent data. Loading reads records from a TextAsset under Resources/HairCuts and applies
 * each one to the character's child with the same name, then clamps the values and refreshes the
 * hair. Each record carries its name, so record order matters only for the alternating flip.
 */
using UnityEngine;
using System.IO;

public class SaveHair : MonoBehaviour {
	
	public bool showSaveButton;

	private void OnGUI() 
	{
		// This is an IMGUI button, 100 by 30 pixels, near the top-left corner. It is drawn only
		// while showSaveButton is set.
		if (showSaveButton && GUI.Button(new Rect(10, 10, 100, 30), "Save")) 
		{
			SaveHaircut();
        }
    }
	
	public static void LoadHaircutIntoCharacterHolder(CharacterHolder characterHolder, string haircutName)
	{
		//haircut name should be like Haircuts/SetupHaircut
		TextAsset textAsset = Resources.Load("HairCuts/" + haircutName) as TextAsset;
		
		// TextAsset.bytes exposes the raw content, so the binary records are read directly from
		// the asset.
		Stream m = new MemoryStream(textAsset.bytes);
		
		int index = 0;
		using (BinaryReader r = new BinaryReader(m))
		{
			// PeekChar returns -1 at the end of the stream, which ends the loop after the last
			// record.
			while (r.PeekChar() >= 0)
			{
				HairSaveData haircutData = HairSaveData.ReadFromBinary(r);
				
				GameObject child = GameObjectUtils.findChildNamed(haircutData.name, characterHolder.character);
			
				if (child == null)
				{
					// Unmatched names are skipped without advancing index, so flipping alternates
					// across the hairs actually applied, not across records.
					continue;
				}
			
				Hair hair = child.GetComponent("Hair") as Hair;
			
				if (hair == null)
				{
					continue;
				}
							
				hair.p = haircutData.p;
				hair.tipColor = haircutData.tipColor;
				hair.baseColor = haircutData.baseColor;
				hair.centerColor1 = haircutData.centerColor1;
				hair.centerColor2 = haircutData.centerColor2;
				hair.curlFactor = haircutData.curlFactor;
				hair.frizzFactor = haircutData.frizzFactor;
				hair.length = haircutData.length;
				hair.isShaved = haircutData.isShaved;
				
				//flip every other hair
				if (index % 2 == 0)
				{
					hair.customLineRenderer.flipped = true;
				}
				else
				{
					hair.customLineRenderer.flipped = false;
				}
				
				index++;
			
				// Loaded values are corrected here before the three update calls rebuild the hair,
				// so those calls see the clamped length, curl and frizz.
				hair.ensureMinimumLength();
				hair.limitLength();
			
				if (hair.curlFactor > Hair.kMaxCurlFactor)
				{
					hair.curlFactor = Hair.kMaxCurlFactor;
				}
				
				// Frizz is capped by the same kMaxCurlFactor constant as curl.
				if (hair.frizzFactor > Hair.kMaxCurlFactor)
				{
					hair.frizzFactor = Hair.kMaxCurlFactor;
				}
				
				hair.updateCurlFactor();
				
				hair.UpdateColors();
				
				hair.UpdatePositions();
			}
		}
		
		characterHolder.ReloadData();
	}
	
	
	private void SaveHaircut()
	{
        // Determine save location 
        string path = Application.persistentDataPath + "/hair.txt";

        // Create the file 
        FileInfo fileInfo = new FileInfo(path);
        if (fileInfo.Exists)
            fileInfo.Delete();

        using (BinaryWriter w = new BinaryWriter(File.Open(path, FileMode.Create)))
        {
            // This needs an active object named SetupScene with a CharacterHolder. Otherwise the
            // next line throws inside the using block and leaves an empty file behind.
            GameObject staticHolder = GameObject.Find("SetupScene");
            CharacterHolder characterHolder = staticHolder.GetComponent("CharacterHolder") as CharacterHolder;
            characterHolder.ReloadData();
			
			for (int i = 0; i < characterHolder.hairCount; i++)
			{
				Hair hair = characterHolder.hairs[i];
				
				
				// Captures the same fields that loading applies, keyed by the transform name that
				// loading uses to find the matching child.
				HairSaveData haircutData = new HairSaveData() { 
					name = hair.transform.name,
					length = hair.length,
					p = hair.p,
					baseColor = hair.baseColor,
					tipColor = hair.tipColor,
					centerColor1 = hair.centerColor1,
					centerColor2 = hair.centerColor2,
					frizzFactor = hair.frizzFactor,
					curlFactor = hair.curlFactor,
					isShaved = hair.isShaved,
				};
				
				// Records are written with no header or count, which is why loading reads until
				// the end of the stream.
				haircutData.WriteToBinary(w);	
			}
			
        }
	}
}
