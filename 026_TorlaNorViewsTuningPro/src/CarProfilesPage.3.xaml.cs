using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Shapes;

namespace TorlaNor.Views.TuningPro
{
 public partial class CarProfilesPage : TorlaNor.Common.XForms.Gui.BaseContentPage
 {
  private sealed partial class CarProfileDataTemplate
  {
   /// <summary>
   /// Builds one list row in code; every resource and name lookup resolves against parentValues, so
   /// this must only run once those values are set.
   /// </summary>
   internal object LoadDataTemplate()
   {
    var viewCell = new ViewCell();
    var rootLayout = new StackLayout();
    var carProfileFrame = new Frame();
    var frameLayout = new StackLayout();
    var avatarImage = new Image();
    var textLayout = new StackLayout();
    var profileNameLabel = new Label();
    var resellerImage = new Image();
    var deleteButton = new ImageButton();

    var nameScope = new NameScope();
    NameScope.SetNameScope(viewCell, nameScope);
    ((INameScope)nameScope).RegisterName("CarProfileFrame", carProfileFrame);
    if (carProfileFrame.StyleId == null)
    {
     carProfileFrame.StyleId = "CarProfileFrame";
    }
    ((INameScope)nameScope).RegisterName("AvatarImage", avatarImage);
    if (avatarImage.StyleId == null)
    {
     avatarImage.StyleId = "AvatarImage";
    }

    // Row bindings need the page's view model, which the cell's own BindingContext (the profile)
    // cannot reach; if no scope holds the name this is null and those four page-sourced bindings
    // never resolve.
    var pageReference = FindByName("CarProfilesPageReference");

    // The cell's enabled state depends on the three tuning flags together with the page's
    // select-only mode, so a change in any of them re-evaluates it.
    viewCell.SetBinding(Cell.IsEnabledProperty, new MultiBinding
    {
     Converter = (IMultiValueConverter)FindResource("MultipleBoolInverterConverter"),
     Bindings =
     {
      new Binding("HasTuning"),
      new Binding("HasXlr"),
      new Binding("HasRx"),
      new Binding("BindingContext.SelectOnlyProfileMode", source: pageReference)
     }
    });

    rootLayout.BackgroundColor = Color.Transparent;
    rootLayout.Orientation = StackOrientation.Horizontal;
    // Uses the same four inputs as IsEnabled so a disabled row is also dimmed; both converters
    // must agree or rows look active while ignoring taps.
    rootLayout.SetBinding(VisualElement.OpacityProperty, new MultiBinding
    {
     Converter = (IMultiValueConverter)FindResource("MultipleOpacityConverter"),
     Bindings =
     {
      new Binding("HasTuning"),
      new Binding("HasXlr"),
      new Binding("HasRx"),
      new Binding("BindingContext.SelectOnlyProfileMode", source: pageReference)
     }
    });

    carProfileFrame.Margin = new Thickness(10, 0, 10, 0);
    carProfileFrame.Padding = new Thickness(1);
    carProfileFrame.BackgroundColor = Color.Transparent;
    carProfileFrame.SetAppThemeColor(Frame.BorderColorProperty, Color.White, Color.White);
    // A radius of 40 is half the 80 height, giving the frame fully rounded ends.
    carProfileFrame.CornerRadius = 40f;
    carProfileFrame.HasShadow = false;
    carProfileFrame.HeightRequest = 80;
    carProfileFrame.HorizontalOptions = LayoutOptions.StartAndExpand;
    carProfileFrame.VerticalOptions = LayoutOptions.Center;
    carProfileFrame.WidthRequest = 1000;

    frameLayout.Orientation = StackOrientation.Horizontal;

    avatarImage.Margin = new Thickness(10);
    avatarImage.Aspect = Aspect.AspectFill;
    avatarImage.HeightRequest = 60;
    avatarImage.HorizontalOptions = LayoutOptions.Start;
    avatarImage.SetBinding(Image.SourceProperty, new Binding("Image"));
    avatarImage.VerticalOptions = LayoutOptions.Center;
    // Binding width to height keeps the avatar square, which the circular clip below assumes.
    avatarImage.SetBinding(VisualElement.WidthRequestProperty, new Binding("HeightRequest", source: avatarImage));
    // Centre and radii are half of the 60 height: centre (30,30) with radius 30 fills the 60x60
    // box; changing HeightRequest without these leaves a cut-off or undersized circle.
    avatarImage.Clip = new EllipseGeometry
    {
     Center = new Point(30, 30),
     RadiusX = 30,
     RadiusY = 30
    };
    frameLayout.Children.Add(avatarImage);

    textLayout.Orientation = StackOrientation.Vertical;
    textLayout.VerticalOptions = LayoutOptions.Center;

    profileNameLabel.LineBreakMode = LineBreakMode.TailTruncation;
    profileNameLabel.Style = (Style)FindResource("NormalLabel");
    profileNameLabel.SetBinding(Label.TextProperty, new Binding("ProfileName"));
    textLayout.Children.Add(profileNameLabel);

    resellerImage.Aspect = Aspect.AspectFill;
    resellerImage.HeightRequest = 15;
    resellerImage.HorizontalOptions = LayoutOptions.Start;
    resellerImage.SetBinding(Image.SourceProperty, new Binding("Tag",
     converter: (IValueConverter)FindResource("ResellerImageConverter"),
     converterParameter: "title_black"));
    resellerImage.VerticalOptions = LayoutOptions.Center;
    textLayout.Children.Add(resellerImage);

    frameLayout.Children.Add(textLayout);
    carProfileFrame.Content = frameLayout;
    rootLayout.Children.Add(carProfileFrame);

    deleteButton.SetBinding(ImageButton.CommandProperty, new Binding("BindingContext.DeleteCarProfileCommand", source: pageReference));
    deleteButton.SetBinding(ImageButton.CommandParameterProperty, new Binding("Id"));
    // Deletion is hidden whenever the page is only choosing a profile.
    deleteButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.SelectOnlyProfileMode",
     converter: (IValueConverter)FindResource("InverseBoolConverter"),
     source: pageReference));
    deleteButton.Style = (Style)FindResource("DeleteCarProfileButtonImage");
    rootLayout.Children.Add(deleteButton);

    viewCell.View = rootLayout;
    return viewCell;
   }

   /// <summary>
   /// Searches ancestors in parentValues order, nearest first presumably, then application
   /// resources; a missing key throws rather than returning null.
   /// </summary>
   private object FindResource(string key)
   {
    foreach (var value in parentValues)
    {
     if (value is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var resource))
     {
      return resource;
     }
    }
    if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var applicationResource))
    {
     return applicationResource;
    }
    throw new KeyNotFoundException($"StaticResource not found for key {key}");
   }

   /// <summary>
   /// Returns the first match across ancestor name scopes, or null when none registers the name.
   /// </summary>
   private object FindByName(string name)
   {
    foreach (var value in parentValues)
    {
     if (value is BindableObject bindable && NameScope.GetNameScope(bindable) is INameScope scope)
     {
      var found = scope.FindByName(name);
      if (found != null)
      {
       return found;
      }
     }
    }
    return null;
   }
  }
 }
}
