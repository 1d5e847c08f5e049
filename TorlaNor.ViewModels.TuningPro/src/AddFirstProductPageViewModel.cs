/*
 * Extends the shared add-first-product page model with a title image. When InitializeAsync runs,
 * it fetches the active car profile with its products and derives TitleImageIdentifier from that
 * profile and the user session. Any failure is logged and leaves the identifier unchanged, so the
 * page still opens without the image.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Extensions.Logging;
using TorlaNor.ViewModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TorlaNor.Data.Abstractions.Data;

namespace TorlaNor.ViewModels.TuningPro;

public partial class AddFirstProductPageViewModel : global::TorlaNor.ViewModels.AddFirstProductPageViewModel, ITitleImageViewModel
{
	private readonly ICarProfilesRepository _carProfileRepository;
	private readonly ILogger _logger;

	[ObservableProperty]
	string _titleImageIdentifier;
	
	public AddFirstProductPageViewModel(
		ICarProfilesRepository carProfilesRepository,
		IServiceProvider serviceProvider, 
		ILogger logger)
		: base(serviceProvider)
	{
		_carProfileRepository = carProfilesRepository;
		_logger = logger;
	}
	
	public async Task InitializeAsync(IDictionary<string, object> parameters)
	{
		await TryBindingTitleImageIdentifier();
	}
	
	private async Task TryBindingTitleImageIdentifier()
	{
		try 
		{
			var currentUser = UserSession;
			// The products are loaded, since the branding image is read from them.
			var activeCarProfile = await _carProfileRepository.GetActiveCarProfileAsync(loadProducts: true);
			// Takes whatever ViewModelUtils returns for this user and profile, and the
			// toolkit-generated property setter notifies the bound view.
			TitleImageIdentifier = ViewModelUtils.TryGettingTitleImageIdentifier(currentUser, activeCarProfile); 
		}
		catch (Exception ex)
		{
			_logger.LogError(ex, "Failing executing TryBindingTitleImageIdentifier...");
		}
	}
}
