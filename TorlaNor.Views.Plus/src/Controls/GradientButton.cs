/*
 * A Button that carries gradient settings as bindable properties: two colors, an integer corner
 * radius, and start and end points given as X and Y pairs. Each property is a static
 * BindableProperty registered for GradientButton plus a wrapper that reads and writes through
 * GetValue and SetValue, so XAML, styles and bindings can set it. The class itself only stores
 * these values and draws nothing.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using System.ComponentModel;
using Microsoft.Maui.Graphics.Converters;

namespace TorlaNor.Views.Plus.Controls
{
   public class GradientButton : Button
    {

		#region [StartColor] (BindableProperty)
		/// <summary>
		/// The default is default(Color), which is null because Color is a class, so a button with
		/// no StartColor set holds no start color.
		/// </summary>
		public static BindableProperty StartColorProperty = BindableProperty.Create(
                 nameof(StartColor),
                 typeof(Color),
                 typeof(GradientButton),
			     defaultValue: default(Color),
				 defaultBindingMode: BindingMode.OneWay);

		/// <summary>
		/// The converter lets XAML give the color as a string attribute instead of a Color element.
		/// </summary>
		[TypeConverter(typeof(ColorTypeConverter))]
		public Color StartColor
		{
			get { return (Color)GetValue(StartColorProperty); }
			set { SetValue(StartColorProperty, value); }
		} 
		#endregion

		#region [EndColor] (BindableProperty)
		public static BindableProperty EndColorProperty = BindableProperty.Create(
				 nameof(EndColor),
				typeof(Color),
				typeof(GradientButton),
				defaultValue: default(Color),
				defaultBindingMode: BindingMode.OneWay);

		[TypeConverter(typeof(ColorTypeConverter))]
		public Color EndColor
		{
			get { return (Color)GetValue(EndColorProperty); }
			set { SetValue(EndColorProperty, value); }
		}
		#endregion

		#region [CornerRadiusBindableProperty] (BindableProperty)
		/// <summary>
		/// The new modifier hides Button.CornerRadiusProperty. Code that reaches CornerRadius
		/// through a Button-typed reference reads and writes the base property, not this one.
		/// </summary>
		public static new BindableProperty CornerRadiusProperty = BindableProperty.Create(
				 nameof(CornerRadius),
				typeof(int),
				typeof(GradientButton),
				defaultValue: 0,
				defaultBindingMode: BindingMode.OneWay);
		
		public int CornerRadius
		{
			get { return (int)GetValue(CornerRadiusProperty); }
			set { SetValue(CornerRadiusProperty, value); }
		}
		#endregion

		#region [StartX] (BindableProperty)
		/// <summary>
		/// The start defaults to (0, 0.5) and the end to (1, 0.5), which share the same Y, so
		/// unless changed the gradient line runs horizontally from X 0 to X 1 at Y 0.5.
		/// </summary>
		public static BindableProperty StartXProperty = BindableProperty.Create(
					nameof(StartX),
				   typeof(double),
				   typeof(GradientButton),
				   defaultValue: 0.0,
				   defaultBindingMode: BindingMode.OneWay);

		public double StartX
		{
			get { return (double)GetValue(StartXProperty); }
			set { SetValue(StartXProperty, value); }
		}
		#endregion

		#region [StartY] (BindableProperty)
		public static BindableProperty StartYProperty = BindableProperty.Create(
					nameof(StartY),
				   typeof(double),
				   typeof(GradientButton),
				   defaultValue: 0.5,
				   defaultBindingMode: BindingMode.OneWay);

		public double StartY
		{
			get { return (double)GetValue(StartYProperty); }
			set { SetValue(StartYProperty, value); }
		}
		#endregion

		#region [EndX] (BindableProperty)
		public static BindableProperty EndXProperty = BindableProperty.Create(
					nameof(EndX),
				   typeof(double),
				   typeof(GradientButton),
				   defaultValue: 1.0,
				   defaultBindingMode: BindingMode.OneWay);

		public double EndX
		{
			get { return (double)GetValue(EndXProperty); }
			set { SetValue(EndXProperty, value); }
		}
		#endregion

		#region [EndY] (BindableProperty)
		public static BindableProperty EndYProperty = BindableProperty.Create(
				  nameof(EndY),
				  typeof(double),
				  typeof(GradientButton),
				  defaultValue: 0.5,
				  defaultBindingMode: BindingMode.OneWay);

		public double EndY
		{
			get { return (double)GetValue(EndYProperty); }
			set { SetValue(EndYProperty, value); }
		}
		#endregion
	}
}
