/// <summary>
/// A window whose show and hide animations report their end (AnimatedWindowAnimState).
/// </summary>
public interface IAnimatedWindow
{
	void Pushed();
	void Poped();
}
