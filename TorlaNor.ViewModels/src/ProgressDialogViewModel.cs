/*
 * Holds the state a progress dialog binds to: progress value, main and sub messages, and a theme
 * flag, each exposed as a change-notifying generated property.
 */
using TorlaNor.Abstractions.Gui;
using CommunityToolkit.Mvvm.ComponentModel;

namespace TorlaNor.ViewModels;

public partial class ProgressDialogViewModel : ObservableObject, IProgressDialogViewModel
{
	[ObservableProperty]
	private double _progress;

	[ObservableProperty]
	private string _loaderMessage;

	[ObservableProperty]
	private bool _useBlackTheme;

	[ObservableProperty]
	private string _subMessage;
}
