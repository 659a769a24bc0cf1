// An effect that a screen shows and dismisses (bottom bars, background emitters).
public interface IShowDismissEffect {
	void Show();
	void Dismiss();
}
