// The example: does Unity's part and no more (see README).
public static class Program
{
	public static void Main(string[] args)
	{
	}
}
