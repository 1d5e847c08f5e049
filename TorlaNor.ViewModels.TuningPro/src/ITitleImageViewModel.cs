/*
 * Defines a settable title image identifier that view models expose for binding.
 */
namespace TorlaNor.ViewModels.TuningPro
{
	public interface ITitleImageViewModel
	{
		string TitleImageIdentifier { get; set; }
	}
}
