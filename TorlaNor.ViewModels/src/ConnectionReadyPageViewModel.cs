/*
 * Popup view model that adds nothing to CustomPopupDialogViewModel besides exposing it through
 * IConnectionReadyPageViewModel.
 */
using System;
using CommunityToolkit.Mvvm.ComponentModel;

namespace TorlaNor.ViewModels;

public partial class ConnectionReadyPageViewModel : CustomPopupDialogViewModel, IConnectionReadyPageViewModel
{
    public ConnectionReadyPageViewModel(IServiceProvider serviceProvider) : base(serviceProvider)
    {
    }
}
