/// <summary>
/// An animated element of a scene that is not a button (logo, window, panel).
/// </summary>
public class UniversalAVComponents : AudioVideoComponent
{
	public void Init()
	{
		InitComponents();
	}
}
