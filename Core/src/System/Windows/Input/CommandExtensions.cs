#if SILVERLIGHT
namespace System.Windows.Input
{
    public static class CommandExtensions
    {
        public static void ExecuteIfPossible(this ICommand command, object parameter = null)
        {
            if(command != null && command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }
    }
}
#endif
