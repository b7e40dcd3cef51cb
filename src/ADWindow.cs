/// <summary>
/// Passes straight through: showing it at once advances the title sequence to its next window.
/// </summary>
public class ADWindow : InterfaceWindow
{
	public override void OnShowInterface()
	{
		base.OnShowInterface();

		var titleInterface = InterfaceManager.GetInterface<TitleInterface>() as TitleInterface;
		titleInterface.NextWindow();
	}
}
