public interface IFreemiumStateListener
{
	void OnFreemiumStateChange(FreemiumState state);
}
