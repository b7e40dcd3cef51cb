// Stand-in for the Unity player and the start scene (see README).
public static class Program
{
	public static int Main(string[] args)
	{
		return 0;
	}
}
