// The host's part: in Unity the engine loads the first scene and runs the loop.
public static class Program
{
    public static int Main(string[] args)
    {
        return 0;
    }
}
