using System;
using System.Text;

namespace Nuclex.Balance.Utility {

  /// <summary>Handles formatted time output</summary>
  public static class TimeFormatter {

    /// <summary>Formats a TimeSpan into a string</summary>
    /// <param name="timeSpan">Time span that will be formatted</param>
    /// <returns>The time span formatted as a string</returns>
    public static string ToString(TimeSpan timeSpan) {
      StringBuilder resultBuilder = new StringBuilder(10);

      // Days are not printed, so 1 day 2 h 3 min 4 s comes out as "2:03:04".
      if(timeSpan.Hours != 0){
        resultBuilder.AppendFormat("{0}:{1:00}:{2:00}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
      }
      else if(timeSpan.Minutes != 0) {
        resultBuilder.AppendFormat("{0}:{1:00}", timeSpan.Minutes, timeSpan.Seconds);
      } 
      else {
        // Under a minute only the seconds are shown with no padding, so 7 seconds gives "7";
        // negative spans give negative parts.
        resultBuilder.AppendFormat("{0}", timeSpan.Seconds);
      }
 
      return resultBuilder.ToString();
    }

  }

} // namespace Nuclex.Balance.Utility
