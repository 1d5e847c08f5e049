/*
 * Shows the result of the first OBD check. On arrival it adds up the stored permanent, pending and
 * counted errors, sends an analytics event, and sets the error flag and message that the view
 * binds to. It then saves the entered serial number and the error storage to a cache file. Query
 * attributes received for this page are kept and passed on unchanged when the user moves to step
 * two. A separate command opens the Carista app.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.AppCenter.Analytics;
using Microsoft.Extensions.DependencyInjection;
using TorlaNor.Abstractions.Obd;
using TorlaNor.Abstractions.Utils;
using TorlaNor.Common.Constants;
using TorlaNor.Common.Maui.Navigation;
using TorlaNor.Data.Abstractions.FileStorage;
using TorlaNor.Localization.TuningPro.LocalizationResources;
using TorlaNor.Models;

namespace TorlaNor.ViewModels.Obd;

public partial class FirstCheckDonePageViewModel : BaseViewModel, INavigationAware, Microsoft.Maui.Controls.IQueryAttributable
{
	private readonly IObdErrorStorage _obdErrorStorage;
	private readonly IOpenCaristaAppService _openCaristaAppService;
	private readonly IObjectStorageService _objectStorageService;
	/// <summary>
	/// Set by ApplyQueryAttributes and forwarded as-is to step two; stays null if no query was
	/// applied.
	/// </summary>
	private IDictionary<string, object> _navigateParameters;

	[ObservableProperty]
	private bool _hasErrors;

	[ObservableProperty]
	private string _message;

	public FirstCheckDonePageViewModel(IObdErrorStorage obdErrorStorage,
		IOpenCaristaAppService openCaristaAppService,
		IObjectStorageService objectStorageService,
		IServiceProvider serviceProvider)
		: base(serviceProvider)
	{
		_obdErrorStorage = obdErrorStorage;
		_openCaristaAppService = openCaristaAppService;
		_objectStorageService = objectStorageService;
	}

	private void StoreFirstCheckSession()
	{
		// The cast requires the injected IObdErrorStorage to be the concrete ObdErrorStorage,
		// otherwise it throws InvalidCastException.
		var firstCheckObject = new ObdFlowDataCache
		{
			SerialNumber = UserSession.EnteredSerialNumber,
			ObdErrorStorage = (ObdErrorStorage)_obdErrorStorage
		};

		_objectStorageService.PersistObject(firstCheckObject, CacheFileNames.Obd2FlowCacheFile);
	}

	[RelayCommand]
	private async Task GoToNextStep()
	{
		await NavigationService.NavigateToAsync(NavigationRoutes.ObdStepTwoRoute, _navigateParameters, true);
	}

	[RelayCommand]
	private async Task OpenCarista()
	{
		await _openCaristaAppService.GoToCaristaAsync();
	}

	public void ApplyQueryAttributes(IDictionary<string, object> query)
	{
		_navigateParameters = query;
	}

	public void OnNavigatedTo(Microsoft.Maui.Controls.NavigatedToEventArgs parameters)
	{
		// Adds up three sources, and any that is null adds nothing; for example, 2 permanent
		// codes, 1 pending code and NoOfErrors of 3 give 6.
		int noOfErrorsStorage = 0;
		if (_obdErrorStorage != null)
		{
			if (_obdErrorStorage.PermanentErrors != null)
			{
				noOfErrorsStorage += _obdErrorStorage.PermanentErrors.Count;
			}

			if (_obdErrorStorage.PendingErrors != null)
			{
				noOfErrorsStorage += _obdErrorStorage.PendingErrors.Count;
			}

			if (_obdErrorStorage.NoOfErrors.HasValue)
			{
				noOfErrorsStorage += _obdErrorStorage.NoOfErrors.Value;
			}
		}

		if (noOfErrorsStorage > 0)
		{
			// Null lists become empty strings, and ["P0300","P0171"] becomes "P0300,P0171".
			var pendingErrors = string.Join(",", _obdErrorStorage?.PendingErrors ?? new List<string>());
			var permanentErrors = string.Join(",", _obdErrorStorage?.PermanentErrors ?? new List<string>());

			// The Report entry repeats the other fields in one string with the local time in
			// d.M.yyyy HH:mm:ss form.
			Analytics.TrackEvent(TrackEventNames.FirstCheckWithErrors, new Dictionary<string, string> {
				{ "SN", UserSession.EnteredSerialNumber },
				{ "NoOfErrors", noOfErrorsStorage.ToString() },
				{ "Pending", pendingErrors },
				{ "Permanent", permanentErrors },
				{ "Report", $"SN={UserSession.EnteredSerialNumber}; NoOfErrors={noOfErrorsStorage}; Pending={pendingErrors}; Permanent={permanentErrors}, DateTime={DateTime.Now:d.M.yyyy HH:mm:ss}" }
			});

			HasErrors = true;
			Message = AppResources.FirstCheckDoneWithErrorsMessage;
		}
		else
		{
			Analytics.TrackEvent(TrackEventNames.FirstCheckNoErrors);

			HasErrors = false;
			Message = AppResources.FirstCheckDoneMessage;
		}

		// Runs in both branches, so every visit to the page rewrites the cache file.
		StoreFirstCheckSession();
	}

	public void OnNavigatedFrom(Microsoft.Maui.Controls.NavigatedFromEventArgs parameters)
	{
	}
}
