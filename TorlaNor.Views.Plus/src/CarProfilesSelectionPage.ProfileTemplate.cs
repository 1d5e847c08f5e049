/*
 * Builds the item template for the car profile list in code. Each item is a padded grid holding an
 * image button, which passes its item to the page's selection command, with centered name and
 * description labels drawn over it. Styles are looked up in the page's resources first, then in
 * the application's.
 */
#pragma warning disable RECS0002, CS1591


using TorlaNor.Common.Maui.Gui;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus
{
	public partial class CarProfilesSelectionPage : BaseContentPage
	{
		private DataTemplate CreateCarProfileTemplate ()
		{
			return new DataTemplate (() => {
				var grid = new Grid {
					Padding = new Thickness (10d)
				};

				var imageButton = new ImageButton ();
				// The command is taken from the BindingContext of the element named
				// CarProfilesPage, not from the item's context.
				imageButton.SetBinding (ImageButton.CommandProperty, new Binding ("BindingContext.CarProfileSelectedCommand", source: this.FindByName ("CarProfilesPage")));
				// "." binds the item itself as the command parameter.
				imageButton.SetBinding (ImageButton.CommandParameterProperty, new Binding ("."));
				imageButton.SetBinding (ImageButton.SourceProperty, new Binding ("Image"));
				imageButton.Style = GetStyle ("CarProfileSelectionImageButton");
				grid.Children.Add (imageButton);

				var textLayout = new StackLayout {
					HorizontalOptions = LayoutOptions.Center,
					Orientation = StackOrientation.Vertical,
					VerticalOptions = LayoutOptions.Center
				};

				var nameLabel = new Label {
					InputTransparent = true,
					LineBreakMode = LineBreakMode.TailTruncation,
					Style = GetStyle ("TitleLabelLight")
				};
				nameLabel.SetBinding (Label.TextProperty, new Binding ("ProfileName"));
				textLayout.Children.Add (nameLabel);

				var descriptionLabel = new Label {
					HorizontalTextAlignment = TextAlignment.Center,
					InputTransparent = true,
					LineBreakMode = LineBreakMode.TailTruncation,
					Style = GetStyle ("NormalLabelLight")
				};
				descriptionLabel.SetBinding (Label.TextProperty, new Binding ("Description"));
				textLayout.Children.Add (descriptionLabel);

				// No row or column is set, so this layout shares the button's cell. The labels are
				// input-transparent, so taps reach the button.
				grid.Children.Add (textLayout);
				return grid;
			});
		}

		private Style GetStyle (string key)
		{
			object value;
			// Returns null when the key is found nowhere, or when the found value is not a Style.
			if (Resources != null && Resources.TryGetValue (key, out value))
				return value as Style;
			if (Application.Current != null && Application.Current.Resources.TryGetValue (key, out value))
				return value as Style;
			return null;
		}
	}
}
