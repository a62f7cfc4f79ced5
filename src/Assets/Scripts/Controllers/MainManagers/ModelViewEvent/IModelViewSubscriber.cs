namespace Controllers.MainManagers.ModelViewEvent
{
    /// <summary>
    /// A view that listens to the messages of a model through its ModelViewEventLink
    /// </summary>
    public interface IModelViewSubscriber
    {
        void OnNewMessage(string type, object body = null);
    }
}
