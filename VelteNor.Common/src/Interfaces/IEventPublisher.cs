namespace VelteNor.Common.Interfaces
{
    /// <summary>
    /// One publisher carries both directions: the requests of the screen and the events of the
    /// search engine.
    /// </summary>
    public interface IEventPublisher : IModelEvents, IUIEvents
    {
    }
}
