/*
 * Bindable flyout menu entry whose underscored fields become change-notifying properties; an entry
 * starts out enabled.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace TorlaNor.Models;

public partial class ShellFlyoutMenuItem : ObservableObject
{
    [ObservableProperty]
    string _title;

    [ObservableProperty]
    string _tag;
    
    [ObservableProperty]
    double? _titleOpacity;

    /// <summary>
    /// Plain property: replacing the command raises no change notification.
    /// </summary>
    public IRelayCommand Command { get; set; }

    [ObservableProperty]
    bool? _isMenuItemEnabled = true;
}
