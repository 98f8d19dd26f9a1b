namespace PC.ViewModels
{
    /// <summary>
    /// Marks an element that knows whether it is last in its collection.
    /// </summary>
    public interface IPCCollectionElement{
        bool IsLastCollectionElement { get; set; }
    }
}
