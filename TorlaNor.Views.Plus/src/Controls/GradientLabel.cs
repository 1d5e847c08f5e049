/*
 * A Label that stores gradient settings in bindable properties registered for GradientLabel: two
 * colors and start and end points as X and Y pairs, with no corner radius. The wrappers go through
 * GetValue and SetValue, so values can come from XAML, styles or OneWay bindings. Nothing in the
 * class reads them to draw.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using System.ComponentModel;
using Microsoft.Maui.Graphics.Converters;

namespace TorlaNor.Views.Plus.Controls
{
   public class GradientLabel : Label
    {
		
		#region [StartColor] (BindableProperty)
		/// <summary>
		/// As on the button, default(Color) is null, so both colors stay unset until a value is
		/// given.
		/// </summary>
		public static BindableProperty StartColorProperty = BindableProperty.Create(
				nameof(StartColor),
				typeof(Color),
				typeof(GradientLabel),
				defaultValue: default(Color),
				defaultBindingMode: BindingMode.OneWay);

		/// <summary>
		/// ColorTypeConverter turns a XAML string into the Color this property needs.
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
				typeof(GradientLabel),
				defaultValue: default(Color),
				defaultBindingMode: BindingMode.OneWay);

		[TypeConverter(typeof(ColorTypeConverter))]
		public Color EndColor
		{
			get { return (Color)GetValue(EndColorProperty); }
			set { SetValue(EndColorProperty, value); }
		}
		#endregion

		#region [StartX] (BindableProperty)
		/// <summary>
		/// StartX defaults to 0 and EndX to 1, while StartY and EndY both default to 0.5, so the
		/// untouched line goes straight across at Y 0.5.
		/// </summary>
		public static BindableProperty StartXProperty = BindableProperty.Create(
				     nameof(StartX),
					 typeof(double),
				     typeof(GradientLabel),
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
				     typeof(GradientLabel),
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
				     typeof(GradientLabel),
				     defaultValue: 1.0,
				     defaultBindingMode: BindingMode.OneWay);

		public double EndX
		{
			get { return (double)GetValue(EndXProperty); }
			set { SetValue(EndXProperty, value); }
		}
		#endregion
		
		#region [EndY] (BindableProperty)
		/// <summary>
		/// With BindingMode.OneWay, a binding pushes source changes into EndY but never writes EndY
		/// back to the source.
		/// </summary>
		public static BindableProperty EndYProperty = BindableProperty.Create(
		              nameof(EndY),
		              typeof(double),
		              typeof(GradientLabel),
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
