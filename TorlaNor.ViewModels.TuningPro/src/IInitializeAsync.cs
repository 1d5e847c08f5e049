namespace TorlaNor.ViewModels.TuningPro
{
	/// <summary>
	/// Implemented by view models that load their data once the page is opened, with the
	/// navigation parameters it was opened with.
	/// </summary>
	public interface IInitializeAsync
	{
		Task InitializeAsync(IDictionary<string, object> parameters);
	}
}
