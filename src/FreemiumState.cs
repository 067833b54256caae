public enum FreemiumState
{
	Free,
	Premium
}
