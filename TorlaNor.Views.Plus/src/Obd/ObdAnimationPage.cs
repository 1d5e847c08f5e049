using TorlaNor.Common.Maui.Gui;

namespace TorlaNor.Views.Plus.Obd
{
	public abstract class ObdAnimationPage : BaseContentPage
    {
		public void OnAnimationStarted(bool isPopAnimation)
		{
		}

		public void OnAnimationFinished(bool isPopAnimation)
		{
		}

		protected ObdAnimationPage()
		{
			// The old version slid each OBD screen up from the bottom (FormsControls.Base page
			// animation); MAUI's Shell navigation has no such per-page animation.
		}
	}
}
