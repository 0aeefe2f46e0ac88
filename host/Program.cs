namespace Host
{
    /// <summary>The start: does the Unity player's part (written by the start issue).</summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            return 0;
        }
    }
}
