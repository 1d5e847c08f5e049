using FormsControls.Base;
using TorlaNor.Common.XForms.Gui;

namespace TorlaNor.Views.Plus.Obd
{
	public abstract class ObdAnimationPage : BaseContentPage, IAnimationPage
    {
		public IPageAnimation PageAnimation { get; }

		public void OnAnimationStarted(bool isPopAnimation)
		{
		}

		public void OnAnimationFinished(bool isPopAnimation)
		{
		}

		protected ObdAnimationPage()
		{
			// Assigned only here, so every derived OBD screen slides up from the bottom at medium
			// speed.
			PageAnimation = new PushPageAnimation
			{
				Duration = AnimationDuration.Medium,
				Subtype = AnimationSubtype.FromBottom
			};
		}
	}
}
