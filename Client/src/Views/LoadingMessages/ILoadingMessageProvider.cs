namespace Client.Views.LoadingMessages
{
    /// <summary>
    /// Gives the text shown while a list loads.
    /// </summary>
    public interface ILoadingMessageProvider
    {
        string GetMessage();
    }
}
