/*
 * Adds a bindable CanHaveXlr flag to the shared new-product popup model; it is read once from the
 * configuration service at construction and not refreshed afterwards.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Extensions.Logging;
using TorlaNor.Data.Abstractions.Configuration;
using System;

namespace TorlaNor.ViewModels.TuningPro;

public partial class CarProfilesNewProductPopupDialogViewModel : CarProfilesNewProductPopupViewModel
{
	[ObservableProperty]
	bool _canHaveXlr;

	public CarProfilesNewProductPopupDialogViewModel(
		IConfigurationService configurationService,
		IServiceProvider serviceProvider) 
		: base(serviceProvider)
	{
		CanHaveXlr = configurationService.CanHaveXlr;
	}
}
