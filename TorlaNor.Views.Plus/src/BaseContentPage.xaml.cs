/*
 * Builds, in code, the cell shown for each car profile: a grid holding an image button with a
 * centered stack of name and description labels drawn over it. LoadDataTemplate creates the
 * controls and binds them to the item's Image, ProfileName and Description. FindReference and
 * FindResource look up a named element and styles by walking parentValues in order, with resources
 * falling back to the application dictionary.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;

namespace TorlaNor.Views.Plus
{
	public partial class CarProfilesSelectionPage
	{
		private sealed partial class CarProfileCellTemplate
		{
			internal object LoadDataTemplate()
			{
				var root = new ViewCell();
				// Attaches a fresh name scope to the cell root, so names inside the cell are kept
				// apart from the page's names.
				var nameScope = new NameScope();
				NameScope.SetNameScope(root, nameScope);

				var rootGrid = new Grid();
				rootGrid.SetValue(Layout.PaddingProperty, new Thickness(0.0, 0.0, 0.0, 40.0));

				var selectionButton = new ImageButton();
				// The command comes from the BindingContext of the element named CarProfilesPage,
				// not from the item, and the "." parameter passes the item itself, so the page's
				// command receives the tapped profile.
				selectionButton.SetBinding(ImageButton.CommandProperty, new Binding("BindingContext.CarProfileSelectedCommand", source: FindReference("CarProfilesPage")));
				selectionButton.SetBinding(ImageButton.CommandParameterProperty, new Binding("."));
				selectionButton.SetBinding(ImageButton.SourceProperty, new Binding("Image"));
				// A key that is not found yields null and leaves the button unstyled; a value that
				// is not a Style throws InvalidCastException.
				selectionButton.Style = (Style)FindResource("CarProfileSelectionImageButton");
				rootGrid.Children.Add(selectionButton);

				var rootStackLayout = new StackLayout();
				rootStackLayout.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
				rootStackLayout.SetValue(StackLayout.OrientationProperty, StackOrientation.Vertical);
				rootStackLayout.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);

				var profileNameLabel = new Label();
				// Input-transparent labels let taps pass through to the button underneath.
				profileNameLabel.SetValue(VisualElement.InputTransparentProperty, true);
				profileNameLabel.SetValue(Label.LineBreakModeProperty, LineBreakMode.TailTruncation);
				profileNameLabel.Style = (Style)FindResource("TitleLabelLight");
				profileNameLabel.SetBinding(Label.TextProperty, new Binding("ProfileName"));
				rootStackLayout.Children.Add(profileNameLabel);

				var descriptionLabel = new Label();
				descriptionLabel.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Center);
				descriptionLabel.SetValue(VisualElement.InputTransparentProperty, true);
				descriptionLabel.SetValue(Label.LineBreakModeProperty, LineBreakMode.TailTruncation);
				descriptionLabel.Style = (Style)FindResource("NormalLabelLight");
				descriptionLabel.SetBinding(Label.TextProperty, new Binding("Description"));
				rootStackLayout.Children.Add(descriptionLabel);

				rootGrid.Children.Add(rootStackLayout);

				root.View = rootGrid;
				return root;
			}

			private object FindReference(string name)
			{
				// The first scope that resolves the name wins, so earlier entries in parentValues
				// shadow later ones.
				foreach (object parent in parentValues)
				{
					if (parent is BindableObject bindable && NameScope.GetNameScope(bindable) is INameScope scope)
					{
						object found = scope.FindByName(name);
						if (found != null)
						{
							return found;
						}
					}
				}

				return null;
			}

			private object FindResource(string key)
			{
				foreach (object parent in parentValues)
				{
					if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object value))
					{
						return value;
					}
				}

				// Parent dictionaries are checked first, so a key on any parent overrides the
				// app-wide value; the result is null when neither has the key.
				if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out object applicationValue))
				{
					return applicationValue;
				}

				return null;
			}
		}
	}
}
