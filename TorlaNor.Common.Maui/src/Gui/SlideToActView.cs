/*
 * Provides a slide-to-confirm control made of a TrackBar stretched over the layout, a square Thumb
 * at its left edge and an empty listener on top that receives the pan gesture. OnSizeChanged
 * rebuilds these children when the size, Thumb or TrackBar changes. Releasing the thumb near the
 * end raises SlideCompleted and runs Command with CommandParameter. Releasing it earlier animates
 * it back to the start.
 */
using System;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Layouts;
using System.Windows.Input;

namespace TorlaNor.Common.Maui.Gui;

public class SlideToActView : AbsoluteLayout
{
    public event EventHandler SlideCompleted;

    private const double FadeEffect       = 0.5;
    private const uint   AnimLength       = 70;
    public static readonly BindableProperty SlideSuccessfulProperty = BindableProperty.Create(nameof(SlideSuccessful), typeof(bool), typeof(SlideToActView));
    public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(SlideToActView));
    public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(SlideToActView));
    public static readonly BindableProperty ThumbProperty = BindableProperty.Create(nameof(Thumb), typeof(View), typeof(SlideToActView), null, BindingMode.OneWay, null, OnThumbChanged);
    public static readonly BindableProperty TrackBarProperty = BindableProperty.Create(nameof(TrackBar), typeof(View), typeof(SlideToActView), null, BindingMode.OneWay, null, OnTrackBarChanged);

    private readonly PanGestureRecognizer _panGesture = new PanGestureRecognizer();
    /// <summary>
    /// Full-size overlay carrying the pan recognizer; it is added last in OnSizeChanged so it lies
    /// above the thumb and track.
    /// </summary>
    private readonly ContentView          _gestureListener = new ContentView();


    public SlideToActView()
    {
        _panGesture.PanUpdated += OnPanGestureUpdated;
        SizeChanged            += OnSizeChanged;
        _gestureListener.GestureRecognizers.Add(_panGesture);
    }
    
    public bool SlideSuccessful
    {
        get
        {
            return (bool)GetValue(SlideSuccessfulProperty);
        }
        set
        {
            SetValue(SlideSuccessfulProperty,value);
        }
    }
    
    public ICommand Command
    {
        get => (ICommand)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    public object CommandParameter
    {
        get => GetValue(CommandParameterProperty);
        set => SetValue(CommandParameterProperty, value);
    }

    public View Thumb
    {
        get => (View)GetValue(ThumbProperty);
        set => SetValue(ThumbProperty, value);
    }

    private static void OnThumbChanged(BindableObject bindable, object oldValue, object newValue)
    {
        ((SlideToActView)bindable).OnThumbChangedImpl((View)oldValue, (View)newValue);
    }

    protected virtual void OnThumbChangedImpl(View oldValue, View newValue)
    {
        OnSizeChanged(this, EventArgs.Empty);
    }

    public View TrackBar
    {
        get => (View)GetValue(TrackBarProperty);
        set => SetValue(TrackBarProperty, value);
    }

    private static void OnTrackBarChanged(BindableObject bindable, object oldValue, object newValue)
    {
        ((SlideToActView)bindable).OnTrackBarChangedImpl((View)oldValue, (View)newValue);
    }

    protected virtual void OnTrackBarChangedImpl(View oldValue, View newValue)
    {
        OnSizeChanged(this, EventArgs.Empty);
    }

    #region Event

    private async void OnPanGestureUpdated(object sender, PanUpdatedEventArgs e)
    {
        // Pans before both views are set are ignored, which keeps the animations and translations
        // below from touching null views.
        if (Thumb == null || TrackBar == null)
        {
            return;
        }
        switch (e.StatusType)
        {
            case GestureStatus.Started:
            {
                await TrackBar.FadeTo(FadeEffect, AnimLength);
                break;
            }
            case GestureStatus.Running:
            {
                // TotalX is measured from the gesture start, so it is clamped to the range 0 to
                // Width - Thumb.Width. Example: Width 300 and a 50-wide thumb allow at most 250.
                double translationX = e.TotalX < 0 ? 0 : e.TotalX;
                if (translationX > Width - Thumb.Width)
                {
                    translationX = Width - Thumb.Width;
                }
                // A pan that moves back left of the thumb's current position is ignored, so within
                // one gesture the thumb only advances.
                if (e.TotalX < Thumb.TranslationX)
                {
                    return;
                }
                Thumb.TranslationX = translationX;
                break;
            }
            case GestureStatus.Completed:
            {
                // Success needs the thumb within 10 units of the end: with Width 300 and a 50-wide
                // thumb, a TranslationX of 240 or more counts.
                if (Thumb.TranslationX >= (Width - Thumb.Width) - 10) 
                {
                    SlideCompleted?.Invoke(this, EventArgs.Empty);
                    TransitionCommand.Execute(CommandParameter);
                }
                else
                {
                    SlidingAnimation();
                }
                break;
            }
        }
    }

    private void OnSizeChanged(object sender, EventArgs e)
    {
        // Layout waits until the view has a real size, because the thumb's side is taken from
        // Height.
        if (Width == 0.0d || Height == 0.0d)
        {
            return;
        }

        if (Thumb == null || TrackBar == null)
        {
            return;
        }

        Children.Clear();

        SetLayoutFlags((IView)TrackBar, AbsoluteLayoutFlags.SizeProportional);
        SetLayoutBounds((IView)TrackBar, new Rect(0, 0, 1, 1));
        Children.Add(TrackBar);

        SetLayoutFlags((IView)Thumb, AbsoluteLayoutFlags.None);
        // The thumb is a Height by Height square in absolute units pinned at the left; dragging
        // moves it through TranslationX, not these bounds.
        SetLayoutBounds((IView)Thumb, new Rect( 0, 0 , Height, Height));
        Children.Add(Thumb);
            
        SetLayoutFlags((IView)_gestureListener, AbsoluteLayoutFlags.SizeProportional);
        SetLayoutBounds((IView)_gestureListener, new Rect(0, 0, 1, 1));
        Children.Add(_gestureListener);
    }
    #endregion

    /// <summary>
    /// A new Command is created on every access; it executes the bound Command, then fades the
    /// track back to full opacity.
    /// </summary>
    ICommand TransitionCommand => new Command(
        async () =>
        {
            Command?.Execute(CommandParameter);
            await TrackBar.FadeTo(1,AnimLength);
        }
    );

    /// <summary>
    /// Restores the track and eases the thumb back to the start in 140 ms; neither animation is
    /// awaited, so they run together.
    /// </summary>
    private void SlidingAnimation()
    {
        TrackBar.FadeTo(1,AnimLength);
        Thumb.TranslateTo(0, 0, 140, Easing.CubicIn);
    }
}
