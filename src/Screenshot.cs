/*
 * Encodes a RenderTexture's current contents as PNG and writes it to the temporary cache. It then
 * passes the path and the current activity to an Android Java gallery class and deletes the
 * temporary file. LoadImageFromPhotoRoll has an empty body.
 */
using UnityEngine;
using System.IO;
using System;

public class Screenshot : MonoBehaviour {
	
	public static void LoadImageFromPhotoRoll(string gameObjectName)
	{
	}
	
	public static void SaveScreenshot(RenderTexture renderTexture)
	{
		DateTime time = DateTime.Now;
		// The name includes the year, day, minute, second and millisecond, but not the month or
		// hour.
		string dateString = "-" + time.Year + "-" + time.Day + "-" + time.Minute + "-" + time.Second + "-" + time.Millisecond;
		
		string filename = Application.temporaryCachePath + "/photo" + dateString + ".png";
		
		// ReadPixels copies from the active render texture, so this must be set first. It is left
		// active afterwards.
		RenderTexture.active = renderTexture;

		int width = renderTexture.width;
		int height = renderTexture.height;

		// RGB24 drops alpha, and the read rectangle covers the whole texture starting at its
		// origin.
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		
		byte[] bytes = tex.EncodeToPNG();
		// Only the encoded bytes are needed from here on, so the texture is destroyed at once.
		Destroy(tex);
		
		File.WriteAllBytes(filename, bytes);
		
		using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				using (AndroidJavaClass custom = new AndroidJavaClass("com.draletra.plugin.AndroidGallery"))
				{
					custom.CallStatic("SavePhoto", activity, filename, "Telvelix Hair Salon 2", "Telvelix Hair Salon 2");
				}
			}
		}
		
		// This runs after CallStatic returns, so the file exists only while that call is in
		// progress.
		File.Delete(filename);
	}
}
