namespace WindowsGame1
{
  /// <summary>
  /// The main class.
  /// </summary>
  public static class Program
  {
    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    static void Main(string[] args)
    {
      // The using block disposes the game, and with it the graphics device, once Run returns.
      using (Game1 game = new Game1())
      {
        game.Run();
      }
    }
  }
}
