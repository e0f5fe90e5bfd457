/*
 * Runs an action whenever one named property of the source changes, and returns a disposable that
 * detaches the handler. The action receives the source object rather than the event args, and it
 * runs on whichever thread raises PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Reactive.Disposables;

namespace Core.Reactive
{
    public static class NotifyPropertyChangedExtensions
    {
        public static IDisposable OnPropertyChanged<T>(this T source, string propertyName, Action<T> action) where T : INotifyPropertyChanged
        {
            var handler = new PropertyChangedEventHandler((s, e) =>
                                                          {
                                                              // Only an exact name match runs the action; a null
                                                              // or empty PropertyName, conventionally meaning all
                                                              // properties changed, does not.
                                                              if(e.PropertyName == propertyName)
                                                              {
                                                                  action(source);
                                                              }
                                                          });

            source.PropertyChanged += handler;
            return Disposable.Create(() => source.PropertyChanged -= handler);
        }
    }
}
