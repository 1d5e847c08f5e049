/*
 * Backs a modal page whose only action, the generated CloseCommand, closes the modal through
 * NavigationService inside ExecuteAsBusy, passing true.
 */
using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using TorlaNor.Models;

namespace TorlaNor.ViewModels;

public partial class SerialNumberInfoPageViewModel : BaseViewModel
{

	public SerialNumberInfoPageViewModel(IServiceProvider serviceProvider) : base(serviceProvider)
	{

	}

	[RelayCommand]
	private async Task Close()
	{
		await ExecuteAsBusy(async () => 
		{
			await NavigationService.CloseModalAsync(true);
		});
	}
}
