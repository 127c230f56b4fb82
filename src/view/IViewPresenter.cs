namespace view
{
	/// <summary>
	/// Marks a MonoBehaviour as the presenter of a screen, popup or page.
	/// </summary>
	public interface IViewPresenter
	{
	}
}
