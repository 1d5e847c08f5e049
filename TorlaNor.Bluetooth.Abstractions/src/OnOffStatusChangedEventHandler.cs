namespace TorlaNor.Bluetooth.Abstractions
{
    /// <summary>
    /// represents the delegate for handling onoff changed events.
    /// </summary>
    public delegate void OnOffStatusChangedEventHandler(object sender, OnOffEventArgs args);
}
