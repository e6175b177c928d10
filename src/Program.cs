using System;
using System.Windows.Forms;

namespace Nuclex.Balance {
  // ======================================================================================
  
  /// <summary>Contains the program entry point</summary>
  static class Program {

    /// <summary>Main function that serves as the starting point of the application</summary>
    /// <param name="args">Arguments passed to the application</param>
    static void Main(string[] args) {
      // Any exception during construction or the game loop ends the program with a message box
      // instead of an unhandled crash.
      try {
        // The using block disposes the game when Run returns, and also when an exception unwinds.
        using(BalanceGame game = new BalanceGame()) {
          game.Run();
        }
      }
      catch(Exception exception) {
        MessageBox.Show(
          "An error has occured:\n" + exception.Message, "Error",
          MessageBoxButtons.OK, MessageBoxIcon.Error
        );
      }
    }

  }

  // ======================================================================================

} // namespace Nuclex.Balance
