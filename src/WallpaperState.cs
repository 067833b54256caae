public enum WallpaperState
{
	kNormal,
	kWebcam,
	kPhotoRoll
}
