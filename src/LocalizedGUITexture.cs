/*
 * On Awake, picks the texture whose entry in languages matches the system language, or
 * defaultTexture when none matches.
 */
using UnityEngine;

public class LocalizedGUITexture : MonoBehaviour {
	
	public string[] languages;
	public Texture2D[] textures;
	public Texture2D defaultTexture;
	
	// Use this for initialization
	void Awake () {
		
		// languages must be non-empty and the same length as textures; otherwise the GUITexture
		// keeps whatever texture it had.
		if (!correctParameters()) return;
		
		// Compared with the name of the SystemLanguage enum value, such as "English".
		string systemLanguage = Application.systemLanguage.ToString();
		
		int languageIndex = -1;
		
		// There is no break, so with duplicate entries the last match wins.
		for (int i = 0; i < languages.Length; i++) {
			if(languages[i] == systemLanguage){
				languageIndex = i;
			}
		}
		
		if(languageIndex > -1){
			Texture2D texture = textures[languageIndex];
			GetComponent<GUITexture>().texture = texture;
			
			// The pixel inset is resized to the texture only for a localized texture; the default
			// texture keeps the existing inset.
			Rect r = GetComponent<GUITexture>().pixelInset;
			r.width = texture.width;
			r.height = texture.height; 
			GetComponent<GUITexture>().pixelInset = r;
			

		}else{
			GetComponent<GUITexture>().texture = defaultTexture;
		}
	}

	bool correctParameters () {
		return (languages.Length > 0 &&
		        languages.Length == textures.Length);
	}
}
