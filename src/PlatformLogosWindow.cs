public class PlatformLogosWindow : InterfaceWindow
{
	public SlidesShow slidesShow;

	public override void OnShowInterface()
	{
		base.OnShowInterface();

		// The flow moves on when the slides finish, so the handler is set before the show starts.
		slidesShow._OnFinished = () =>
		{
			var titleInterface = InterfaceManager.GetInterface<TitleInterface>() as TitleInterface;
			titleInterface.NextWindow();
		};

		slidesShow.StartShow();
	}
}
