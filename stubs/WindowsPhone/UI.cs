// Stands in for the Windows Phone SDK's UI types (Silverlight's System.Windows controls, the phone
// pages, Pivot and the toolkit's ListPicker and gestures). These are plain shells with the members
// the code calls, enough to compile: they do not lay out, draw or bind.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Media;
using System.Windows.Navigation;
using Microsoft.Phone.Shell;

namespace System.Windows
{
    public enum Visibility
    {
        Visible = 0,
        Collapsed = 1,
    }

    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public class DependencyPropertyChangedEventArgs : EventArgs
    {
    }

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue)
        {
        }

        public PropertyMetadata(PropertyChangedCallback propertyChangedCallback)
        {
        }
    }

    public class DependencyProperty
    {
        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            return new DependencyProperty();
        }
    }

    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> _values = new Dictionary<DependencyProperty, object>();

        public object GetValue(DependencyProperty dp)
        {
            object value;
            // A property that was never set gives null rather than its metadata's default.
            // SetValue calls no PropertyChangedCallback either, because Register drops the
            // metadata.
            return _values.TryGetValue(dp, out value) ? value : null;
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            _values[dp] = value;
        }
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedEventArgs : EventArgs
    {
    }

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }
        public double Opacity { get; set; }
        public Transform RenderTransform { get; set; }
    }

    public class FrameworkElement : UIElement
    {
        public object DataContext { get; set; }
        public double ActualWidth { get; private set; }

        public event RoutedEventHandler Loaded;
        public event RoutedEventHandler Unloaded;

        public object FindName(string name)
        {
            // This always gives null, where the SDK finds the named element; GetTemplateChild and
            // VisualStateManager.GoToState likewise find nothing.
            return null;
        }
    }

    public class VisualStateManager
    {
        public static bool GoToState(Controls.Control control, string stateName, bool useTransitions)
        {
            return false;
        }
    }

    public class VisualStateGroup : DependencyObject
    {
    }

    public class VisualState : DependencyObject
    {
    }

    public class Duration
    {
        public static implicit operator Duration(TimeSpan timeSpan)
        {
            return new Duration();
        }
    }

    public class PropertyPath
    {
        public PropertyPath(string path)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class TemplatePartAttribute : Attribute
    {
        public string Name { get; set; }
        public Type Type { get; set; }
    }
}

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        protected object DefaultStyleKey { get; set; }

        public virtual void OnApplyTemplate()
        {
        }

        protected DependencyObject GetTemplateChild(string childName)
        {
            return null;
        }
    }

    public class ContentControl : Control
    {
        public object Content { get; set; }
    }

    public class UserControl : Control
    {
        public UIElement Content { get; set; }
    }

    public class ContentPresenter : FrameworkElement
    {
        public object Content { get; set; }
    }

    public class Border : FrameworkElement
    {
        public UIElement Child { get; set; }
    }

    public class Grid : FrameworkElement
    {
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
    }

    public class CheckBox : ContentControl
    {
        public bool? IsChecked { get; set; }
    }
}

namespace System.Windows.Media
{
    public class Transform : DependencyObject
    {
    }

    public class TranslateTransform : Transform
    {
        public double X { get; set; }
    }
}

namespace System.Windows.Media.Animation
{
    public class Timeline : DependencyObject
    {
        public Duration Duration { get; set; }
        public event EventHandler Completed;
    }

    public class DoubleAnimation : Timeline
    {
        public double? To { get; set; }
    }

    public class Storyboard : Timeline
    {
        public List<Timeline> Children { get; private set; }

        public Storyboard()
        {
            Children = new List<Timeline>();
        }

        /// <summary>
        /// No animation runs and Completed is never raised, which the SDK raises when the
        /// storyboard ends, so work waiting on it does not run.
        /// </summary>
        public void Begin()
        {
        }

        public void Stop()
        {
        }

        public static void SetTarget(Timeline timeline, DependencyObject target)
        {
        }

        public static void SetTargetProperty(Timeline element, PropertyPath path)
        {
        }
    }
}

namespace System.Windows.Data
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }
}

namespace System.Windows.Input
{
    public class GestureEventArgs : RoutedEventArgs
    {
    }
}

namespace System.Windows.Navigation
{
    public enum NavigationMode
    {
        New = 0,
        Back = 1,
        Forward = 2,
        Refresh = 3,
    }

    public class NavigationEventArgs : EventArgs
    {
        public Uri Uri { get; private set; }
        public NavigationMode NavigationMode { get; private set; }
    }

    public class NavigationFailedEventArgs : EventArgs
    {
    }
}

namespace Microsoft.Phone.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    public class PhoneApplicationFrame : ContentControl
    {
        public event EventHandler<NavigationEventArgs> Navigated;
        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        public bool Navigate(Uri source)
        {
            // This returns false and raises no Navigated event; the SDK navigates and returns true
            // unless the navigation is cancelled.
            return false;
        }

        public void GoBack()
        {
        }
    }

    public class PhoneApplicationPage : UserControl
    {
        public IApplicationBar ApplicationBar { get; set; }

        public event EventHandler<CancelEventArgs> BackKeyPress;

        protected virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        protected virtual void OnNavigatedFrom(NavigationEventArgs e)
        {
        }
    }

    public class Pivot : Control
    {
        public object SelectedItem { get; set; }
    }

    public class PivotItem : ContentControl
    {
    }

    public class PivotItemEventArgs : EventArgs
    {
    }

    public class ListPicker : Control
    {
    }

    public static class GestureService
    {
        public static GestureListener GetGestureListener(DependencyObject obj)
        {
            // Each call gives a new listener, where the toolkit hands back the element's one
            // listener, so handlers added through one call are not seen through the next. None of
            // the listener's events is raised.
            return new GestureListener();
        }
    }

    public class GestureListener
    {
        public event EventHandler<DragDeltaGestureEventArgs> DragDelta;
        public event EventHandler<DragCompletedGestureEventArgs> DragCompleted;
    }

    public class DragDeltaGestureEventArgs : EventArgs
    {
        public double HorizontalChange { get; private set; }
    }

    public class DragCompletedGestureEventArgs : EventArgs
    {
        public double HorizontalChange { get; private set; }
    }
}
