namespace TorlaNor.Bluetooth.Abstractions
{
    /// <summary>
    /// represents the delegate for handling mapping changed events.
    /// </summary>
    public delegate void MappingChangedEventHandler(object sender, MappingEventArgs args);
}
