/// <summary>
/// Presenter whose only behaviour is that Open always succeeds.
/// </summary>
public class NewPlayerGuidePresenter : Presenter
{
	public override bool Open()
	{
		return true;
	}
}
