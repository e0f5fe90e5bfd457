/*
 * Horizontally swipeable content control that shows the current content in one template presenter.
 * While a drag is in progress, a second presenter holds the previous or next content, placed one
 * item width to the side. Drag deltas move both presenters' TranslateTransform X offsets directly.
 * When the drag completes, the control snaps back, settles at an edge that has no neighbour, or
 * animates a swipe. After a swipe it swaps the two presenters so the dynamic one becomes current,
 * then executes SwipedToNextCommand or SwipedToPreviousCommand. OnApplyTemplate must run before
 * any drag, because every offset read and write casts RenderTransform to TranslateTransform.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using Microsoft.Phone.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Input;

namespace Client.Controls
{
    [TemplatePart(Name = "PART_Content", Type = typeof(ContentPresenter))]
    [TemplatePart(Name = "PART_DynamicContent", Type = typeof(ContentPresenter))]
    public class SlideControl : ContentControl
    {
        /// <summary>
        /// Gap between adjacent items, so a side presenter sits ActualWidth + 12 pixels away from
        /// the current one.
        /// </summary>
        private const double ContentMargin = 12;
        /// <summary>
        /// A completed drag whose final horizontal change is at least this many pixels commits a
        /// swipe. Smaller changes animate back.
        /// </summary>
        private const double SlideThreshold = 24;
        /// <summary>
        /// Drags whose accumulated horizontal distance is at most this are ignored, so small jitter
        /// does not move the content.
        /// </summary>
        private const double MinimalRequiredDragOffset = 10;

        private double _itemWidth;
        private ContentPresenter _contentPresenter;
        private ContentPresenter _dynamicContentPresenter;
        private Storyboard _lastSlideStoryboard;
        /// <summary>
        /// True when the current presenter's target offset is negative, meaning the content moves
        /// left and reveals the next item. It is set by the last applied drag delta and read by
        /// every completion path.
        /// </summary>
        private bool _isToNext;
        /// <summary>
        /// Sum of absolute horizontal deltas in the current gesture. It is reset when the drag
        /// completes.
        /// </summary>
        private double _totalDrag;

        public static readonly DependencyProperty PreviousContentProperty = DependencyProperty.Register(
            "PreviousContent",
            typeof(object),
            typeof(SlideControl),
            new PropertyMetadata(null));

        public static readonly DependencyProperty NextContentProperty = DependencyProperty.Register(
            "NextContent",
            typeof(object),
            typeof(SlideControl),
            new PropertyMetadata(null));

        public static readonly DependencyProperty SwipedToPreviousCommandProperty = DependencyProperty.Register(
            "SwipedToPreviousCommand",
            typeof(ICommand),
            typeof(SlideControl),
            new PropertyMetadata(null));

        public static readonly DependencyProperty SwipedToNextCommandProperty = DependencyProperty.Register(
            "SwipedToNextCommand",
            typeof(ICommand),
            typeof(SlideControl),
            new PropertyMetadata(null));

        public object PreviousContent
        {
            get { return GetValue(PreviousContentProperty); }
            set { SetValue(PreviousContentProperty, value); }
        }

        public object NextContent
        {
            get { return GetValue(NextContentProperty); }
            set { SetValue(NextContentProperty, value); }
        }

        public ICommand SwipedToPreviousCommand
        {
            get { return (ICommand)GetValue(SwipedToPreviousCommandProperty); }
            set { SetValue(SwipedToPreviousCommandProperty, value); }
        }

        public ICommand SwipedToNextCommand
        {
            get { return (ICommand)GetValue(SwipedToNextCommandProperty); }
            set { SetValue(SwipedToNextCommandProperty, value); }
        }

        public SlideControl()
        {
            DefaultStyleKey = typeof(SlideControl);
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Detaching keeps a second Loaded event from subscribing the gesture handlers twice.
            Loaded -= OnLoaded;
            GestureListener gesture = GestureService.GetGestureListener(this);
            gesture.DragDelta += OnDragDelta;
            gesture.DragCompleted += OnDragCompleted;
            // Computed once at load from the current ActualWidth. Later size changes do not update
            // it.
            _itemWidth = ActualWidth + ContentMargin;
        }

        public override void OnApplyTemplate()
        {
            _dynamicContentPresenter = (ContentPresenter)GetTemplateChild("PART_DynamicContent");
            _contentPresenter = (ContentPresenter)GetTemplateChild("PART_Content");

            // Fresh TranslateTransforms give GetOffset, SetOffset and the storyboard path
            // "(RenderTransform).(TranslateTransform.X)" a target to work on.
            _dynamicContentPresenter.RenderTransform = new TranslateTransform();
            _contentPresenter.RenderTransform = new TranslateTransform();

            base.OnApplyTemplate();
        }

        private void OnDragDelta(object sender, DragDeltaGestureEventArgs e)
        {
            double horizontalAbsoluteDrag = Math.Abs(e.HorizontalChange);
            _totalDrag += horizontalAbsoluteDrag;

            // For deltas of -4, -5 and -3 the totals are 4, 9 and 12, so only the third delta
            // moves the content. The skipped 9 pixels are never applied.
            if (_totalDrag <= MinimalRequiredDragOffset)
            {
                return;
            }

            double currentOffset = GetOffset(_contentPresenter);
            double targetOffset = currentOffset + e.HorizontalChange;
            // Direction comes from the resulting position relative to the resting offset 0, not
            // from the delta's sign. Dragging right while still at -100 therefore still counts as
            // heading to next.
            _isToNext = targetOffset < 0;

            // At an edge, moves toward missing content are blocked only when the presenter is
            // already at or past 0. Moves back toward 0 are still allowed.
            bool isMovingToFirstButNoContent = PreviousContent == null && e.HorizontalChange > 0 && currentOffset >= 0;
            bool isMovingToLastButNoContent = NextContent == null && e.HorizontalChange < 0 && currentOffset <= 0;
            if (isMovingToFirstButNoContent || isMovingToLastButNoContent)
            {
                return;
            }

            double itemWidthSign;
            if (_isToNext)
            {
                _dynamicContentPresenter.Content = NextContent;
                itemWidthSign = 1;
            }
            else
            {
                _dynamicContentPresenter.Content = PreviousContent;
                itemWidthSign = -1;
            }

            SetOffset(_contentPresenter, targetOffset);
            // Next content sits one item width to the right of the current presenter, previous
            // content one width to the left. For example, with width 492 and offset -100, the next
            // presenter sits at 392.
            SetOffset(_dynamicContentPresenter, targetOffset + itemWidthSign * _itemWidth);
        }

        private void OnDragCompleted(object sender, DragCompletedGestureEventArgs e)
        {
            _totalDrag = 0;

            double horizontalAbsoluteDrag = Math.Abs(e.HorizontalChange);
            // Uses the gesture's final HorizontalChange, not _totalDrag, so the thresholds apply
            // to net movement.
            if (horizontalAbsoluteDrag <= MinimalRequiredDragOffset)
            {
                ReturnImageToInitialPosition();
                return;
            }

            var contentTransform = (TranslateTransform)_contentPresenter.RenderTransform;

            // Edge fixes are checked before the swipe threshold, so a drag toward missing content
            // never executes a command.
            if (NeedFixLast(contentTransform))
            {
                SlideToLast();
                return;
            }

            if (NeedFixFirst(contentTransform))
            {
                SlideToFirst();
                return;
            }

            // A final change of 30 commits the swipe, while 20 falls through and animates back.
            if (horizontalAbsoluteDrag >= SlideThreshold)
            {
                HandleSwipe();
                return;
            }

            ReturnImageToInitialPosition();
        }

        /// <summary>
        /// Because CreateSlideStoryboard adds one item width per presenter, a next swipe ends with
        /// the current presenter at -width and the dynamic one at 0. A previous swipe ends with the
        /// dynamic presenter at 0 and the current one at +width.
        /// </summary>
        private void HandleSwipe()
        {
            if (_isToNext)
            {
                double targetOffset = -_itemWidth;
                var contentToCheck = NextContent;

                EventHandler storyboardCompletedHandler = (s, _) =>
                {
                    SwipedToNextCommand.ExecuteIfPossible(null);
                    // Swapping after completion makes the presenter that now shows the new content
                    // the current one, resting at offset 0 for the next drag.
                    var temp = _contentPresenter;
                    _contentPresenter = _dynamicContentPresenter;
                    _dynamicContentPresenter = temp;
                };

                AnimateImageSwipe(targetOffset, contentToCheck, storyboardCompletedHandler);
                return;
            }

            {
                double targetOffset = 0;
                var contentToCheck = PreviousContent;

                EventHandler storyboardCompletedHandler = (s, _) =>
                {
                    SwipedToPreviousCommand.ExecuteIfPossible(null);
                    var temp = _contentPresenter;
                    _contentPresenter = _dynamicContentPresenter;
                    _dynamicContentPresenter = temp;
                };

                AnimateImageSwipe(targetOffset, contentToCheck, storyboardCompletedHandler);
            }
        }

        private void ReturnImageToInitialPosition()
        {
            // Both branches end with the current presenter at 0 and the dynamic one a full width
            // to the side. With next, target 0 puts the dynamic presenter at +width; with
            // previous, target -width puts it at -width.
            if (_isToNext)
            {
                AnimateImageSwipe(0, NextContent);
            }
            else
            {
                AnimateImageSwipe(-_itemWidth, PreviousContent);
            }
        }

        private void AnimateImageSwipe(double targetOffset, object contentToCheck,
            EventHandler storyboardCompletedHandler = null)
        {
            // With no neighbour content there is no swipe to animate, so the offsets are left as
            // they are.
            if (contentToCheck == null)
            {
                return;
            }

            if (_lastSlideStoryboard != null)
            {
                _lastSlideStoryboard.Stop();
            }

            _lastSlideStoryboard = CreateSlideStoryboard(targetOffset);
            if (storyboardCompletedHandler != null)
            {
                _lastSlideStoryboard.Completed += storyboardCompletedHandler;
            }
            _lastSlideStoryboard.Begin();
        }

        /// <summary>
        /// Tests the offset after the drag, because OnDragDelta checks only the offset before each
        /// delta. From offset 5, a delta of -20 passes that check and lands at -15.
        /// </summary>
        private bool NeedFixLast(TranslateTransform contentTransform)
        {
            return NextContent == null && _isToNext && contentTransform.X < 0;
        }

        private void SlideToLast()
        {
            if (_lastSlideStoryboard != null)
            {
                _lastSlideStoryboard.Stop();
            }

            _lastSlideStoryboard = CreateSlideStoryboard(0);
            _lastSlideStoryboard.Begin();
        }

        private bool NeedFixFirst(TranslateTransform contentTransform)
        {
            return PreviousContent == null && !_isToNext && contentTransform.X > 0;
        }

        private void SlideToFirst()
        {
            if (_lastSlideStoryboard != null)
            {
                _lastSlideStoryboard.Stop();
            }

            _lastSlideStoryboard = CreateSlideStoryboard(-_itemWidth);
            _lastSlideStoryboard.Begin();
        }

        private Storyboard CreateSlideStoryboard(double targetOffset)
        {
            var slideStoryboard = new Storyboard();

            // Presenters are ordered left to right for the chosen direction. The first animates to
            // targetOffset and the second to targetOffset plus one item width, each over 75 ms.
            ContentPresenter[] presenters = _isToNext
                ? new[] { _contentPresenter, _dynamicContentPresenter }
                : new[] { _dynamicContentPresenter, _contentPresenter };

            for (int i = 0; i < presenters.Length; i++)
            {
                var presenter = presenters[i];
                double presenterTargetOffset = targetOffset + i * _itemWidth;

                var animation = new DoubleAnimation()
                {
                    To = presenterTargetOffset,
                    Duration = TimeSpan.FromMilliseconds(75),
                };

                Storyboard.SetTarget(animation, presenter);
                Storyboard.SetTargetProperty(animation, new PropertyPath("(RenderTransform).(TranslateTransform.X)"));

                slideStoryboard.Children.Add(animation);
            }

            return slideStoryboard;
        }
        
        private static double GetOffset(UIElement presenter)
        {
            var transform = (TranslateTransform)presenter.RenderTransform;
            return transform.X;
        }

        private static void SetOffset(UIElement presenter, double value)
        {
            var transform = (TranslateTransform)presenter.RenderTransform;
            transform.X = value;
        }
    }
}
