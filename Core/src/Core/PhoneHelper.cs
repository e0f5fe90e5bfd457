namespace Core
{
  using System;
  using System.Diagnostics;
  using System.Reactive.Linq;
  using Microsoft.Phone.Tasks;

  /// <summary>Helpers for applications running on the Windows Phone.</summary>
  public static class PhoneHelper
  {
    /// <summary>
    /// Wrap a platform Silverlight task action in a safe invocation.
    /// </summary>
    /// <param name="taskAction">The task action to invoke.</param>
    /// <remarks>
    /// Implemented with reference to information available online:
    /// http://stackoverflow.com/questions/5211787/windows-phone-7-task-exceptions
    /// Also, see: <see cref="PhoneApplicationPage.OnNavigatedTo"/> description.
    /// </remarks>
    /// <seealso href="http://www.microsoft.com/download/en/details.aspx?id=27084">
    /// Windows Phone Dev Center – Download Windows Phone 7 Training Kit from Official Microsoft Download Center
    /// </seealso>
    public static void ExecuteTask(System.Action taskAction)
    {
      // A null action is ignored rather than raising an exception.
      if (taskAction != null)
      {
        // Only InvalidOperationException is swallowed, so launching a task that fails that way is
        // silently skipped; any other exception still reaches the caller.
        try 
        {
          taskAction();
        }
        catch(InvalidOperationException)
        {
        }
      }
    }
  }

  /// <summary>
  /// Useful debugging support to assist profiling.
  /// </summary>
  public static class DebugHelper
  {
    /// <summary>
    /// Run an action and measure it in the debugger trace.
    /// </summary>
    /// <param name="name">A custom name for the output.</param>
    /// <param name="action">The action to measure.</param>
    public static void Measure(Action action, string name = null)
    {
      // The name is not used and no timing is recorded here; the action simply runs on the calling
      // thread and its exceptions propagate.
      action();
    }
    /// <summary>
    /// Start a shared stopwatch (DEBUG only).
    /// </summary>
    [Conditional("DEBUG")]
    public static void StartSharedStopwatch()
    {
    }
    /// <summary>
    /// Stop the shared stopwatch (DEBUG only).
    /// </summary>
    /// <param name="measureName">Name of the measure.</param>
    [Conditional("DEBUG")]
    public static void StopSharedStopwatch(string measureName = null)
    {
    }
  }
}
