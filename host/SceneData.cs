namespace Host
{
    /// <summary>The MainScene data that the scene's managers hold (lookup lists of art by id), as blank placeholders.</summary>
    public static class SceneData
    {
        public static void MainScene()
        {
        }
    }
}
