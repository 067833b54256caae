public enum AnimationGroup
{
	kAnimationGroupAlways,
	kAnimationGroupBlowDry
}
