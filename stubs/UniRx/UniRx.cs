// Stand-in for UniRx: the message broker, subjects, frame and time observables that run on the engine
// stand-in's frames and simulated time, Subscribe and AddTo. Only what the game calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    [Serializable]
    public struct Unit
    {
        public static Unit Default => default;
    }

    public interface IMessageBroker
    {
        void Publish<T>(T message);

        IObservable<T> Receive<T>();
    }

    /// <summary>Messages by type: each published message goes to the subscribers of its exact type.</summary>
    public class MessageBroker : IMessageBroker, IDisposable
    {
        public static readonly IMessageBroker Default = new MessageBroker();
        private readonly Dictionary<Type, object> _subjects = new Dictionary<Type, object>();

        public void Publish<T>(T message)
        {
            if (_subjects.TryGetValue(typeof(T), out var subject))
            {
                ((Subject<T>)subject).OnNext(message);
            }
        }

        public IObservable<T> Receive<T>()
        {
            if (!_subjects.TryGetValue(typeof(T), out var subject))
            {
                subject = new Subject<T>();
                _subjects[typeof(T)] = subject;
            }
            return (IObservable<T>)subject;
        }

        public void Dispose() => _subjects.Clear();
    }

    public class Subject<T> : IObservable<T>, IObserver<T>, IDisposable
    {
        private readonly List<IObserver<T>> _observers = new List<IObserver<T>>();
        private bool _completed;

        public bool HasObservers => _observers.Count > 0;

        public void OnNext(T value)
        {
            foreach (var observer in _observers.ToArray())
            {
                if (_observers.Contains(observer))
                {
                    observer.OnNext(value);
                }
            }
        }

        /// <summary>
        /// OnError only drops the current subscribers and leaves the subject open, so a later
        /// Subscribe is added and receives any further values; UniRx's Subject stops on an error
        /// and hands that error to each later subscriber.
        /// </summary>
        public void OnError(Exception error)
        {
            foreach (var observer in _observers.ToArray())
            {
                observer.OnError(error);
            }
            _observers.Clear();
        }

        public void OnCompleted()
        {
            _completed = true;
            foreach (var observer in _observers.ToArray())
            {
                observer.OnCompleted();
            }
            _observers.Clear();
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (_completed)
            {
                observer.OnCompleted();
                return Disposable.Empty;
            }
            _observers.Add(observer);
            return Disposable.Create(() => _observers.Remove(observer));
        }

        /// <summary>
        /// Dispose here only drops the subscribers, and the subject goes on accepting subscriptions
        /// and values; UniRx's Subject throws ObjectDisposedException when it is used after
        /// Dispose.
        /// </summary>
        public void Dispose() => _observers.Clear();
    }

    public static class Disposable
    {
        public static readonly IDisposable Empty = Create(() => { });

        public static IDisposable Create(Action dispose) => new ActionDisposable(dispose);

        private sealed class ActionDisposable : IDisposable
        {
            private Action _dispose;

            public ActionDisposable(Action dispose)
            {
                _dispose = dispose;
            }

            public void Dispose()
            {
                var dispose = _dispose;
                _dispose = null;
                dispose?.Invoke();
            }
        }
    }

    public sealed class CompositeDisposable : IDisposable
    {
        private readonly List<IDisposable> _items = new List<IDisposable>();
        private bool _disposed;

        public int Count => _items.Count;

        public bool IsDisposed => _disposed;

        /// <summary>
        /// A null item is not rejected here and fails only when it is disposed; UniRx's
        /// CompositeDisposable.Add throws ArgumentNullException.
        /// </summary>
        public void Add(IDisposable item)
        {
            if (_disposed)
            {
                item.Dispose();
                return;
            }
            _items.Add(item);
        }

        public void Clear()
        {
            var items = _items.ToArray();
            _items.Clear();
            foreach (var item in items)
            {
                item.Dispose();
            }
        }

        public void Dispose()
        {
            _disposed = true;
            Clear();
        }
    }

    internal sealed class AnonymousObservable<T> : IObservable<T>
    {
        private readonly Func<IObserver<T>, IDisposable> _subscribe;

        public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe)
        {
            _subscribe = subscribe;
        }

        public IDisposable Subscribe(IObserver<T> observer) => _subscribe(observer);
    }

    internal sealed class AnonymousObserver<T> : IObserver<T>
    {
        private readonly Action<T> _onNext;
        private readonly Action<Exception> _onError;
        private readonly Action _onCompleted;

        public AnonymousObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted)
        {
            _onNext = onNext;
            _onError = onError;
            _onCompleted = onCompleted;
        }

        public void OnNext(T value)
        {
            if (_onNext != null)
            {
                Engine.Guard(() => _onNext(value));
            }
        }

        public void OnError(Exception error)
        {
            if (_onError != null)
            {
                _onError(error);
            }
            else
            {
                // An error with no onError handler is only logged here, and the program runs on;
                // UniRx's Subscribe without onError rethrows it.
                Debug.LogException(error);
            }
        }

        public void OnCompleted() => _onCompleted?.Invoke();
    }

    /// <summary>Observables of the engine's frames and simulated time.</summary>
    public static class Observable
    {
        public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe) => new AnonymousObservable<T>(subscribe);

        /// <summary>Each frame's update, as long as the subscription lives.</summary>
        public static IObservable<long> EveryUpdate()
        {
            return Create<long>(observer =>
            {
                long count = 0;
                Action tick = () => observer.OnNext(count++);
                Engine.FrameUpdate += tick;
                return Disposable.Create(() => Engine.FrameUpdate -= tick);
            });
        }

        /// <summary>One value (0) after the given number of frames, then completion.</summary>
        public static IObservable<long> TimerFrame(int dueTimeFrameCount)
        {
            return Create<long>(observer =>
            {
                int left = dueTimeFrameCount;
                Action tick = null;
                tick = () =>
                {
                    if (--left > 0)
                    {
                        return;
                    }
                    Engine.FrameUpdate -= tick;
                    observer.OnNext(0);
                    observer.OnCompleted();
                };
                Engine.FrameUpdate += tick;
                return Disposable.Create(() => Engine.FrameUpdate -= tick);
            });
        }

        public static IObservable<long> Timer(TimeSpan dueTime) => Timer(dueTime, TimeSpan.Zero, false);

        public static IObservable<long> Timer(TimeSpan dueTime, TimeSpan period) => Timer(dueTime, period, true);

        public static IObservable<long> Interval(TimeSpan period) => Timer(period, period, true);

        private static IObservable<long> Timer(TimeSpan dueTime, TimeSpan period, bool repeat)
        {
            return Create<long>(observer =>
            {
                float next = Time.time + (float)dueTime.TotalSeconds;
                long count = 0;
                Action tick = null;
                tick = () =>
                {
                    if (Time.time < next - 1e-5f)
                    {
                        return;
                    }
                    if (!repeat)
                    {
                        Engine.FrameUpdate -= tick;
                        observer.OnNext(0);
                        observer.OnCompleted();
                        return;
                    }
                    next += Math.Max((float)period.TotalSeconds, Time.FrameTime);
                    observer.OnNext(count++);
                };
                Engine.FrameUpdate += tick;
                return Disposable.Create(() => Engine.FrameUpdate -= tick);
            });
        }

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return Create<T>(observer => source.Subscribe(new AnonymousObserver<T>(v =>
            {
                if (predicate(v))
                {
                    observer.OnNext(v);
                }
            }, observer.OnError, observer.OnCompleted)));
        }

        public static IObservable<TResult> Select<T, TResult>(this IObservable<T> source, Func<T, TResult> selector)
        {
            return Create<TResult>(observer => source.Subscribe(new AnonymousObserver<T>(v => observer.OnNext(selector(v)), observer.OnError, observer.OnCompleted)));
        }
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source) => source.Subscribe(new AnonymousObserver<T>(null, null, null));

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) => source.Subscribe(new AnonymousObserver<T>(onNext, null, null));

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action onCompleted) => source.Subscribe(new AnonymousObserver<T>(onNext, null, onCompleted));

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError) => source.Subscribe(new AnonymousObserver<T>(onNext, onError, null));

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError, Action onCompleted) => source.Subscribe(new AnonymousObserver<T>(onNext, onError, onCompleted));
    }

    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, ICollection<IDisposable> container) where T : IDisposable
        {
            container.Add(disposable);
            return disposable;
        }

        public static T AddTo<T>(this T disposable, CompositeDisposable container) where T : IDisposable
        {
            container.Add(disposable);
            return disposable;
        }

        /// <summary>Ends the subscription when the component's object is destroyed.</summary>
        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
        {
            if (component == null)
            {
                disposable.Dispose();
                return disposable;
            }
            component.gameObject.onDestroyed += () => disposable.Dispose();
            return disposable;
        }

        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            // A null GameObject is not checked here, so the += throws NullReferenceException;
            // UniRx's AddTo disposes the subscription at once for a null GameObject.
            gameObject.onDestroyed += () => disposable.Dispose();
            return disposable;
        }
    }
}

namespace UniRx
{
    public static class UnityUIComponentExtensions
    {
        /// <summary>Each click of the button, as long as the subscription lives.</summary>
        public static IObservable<Unit> OnClickAsObservable(this UnityEngine.UI.Button button)
        {
            return Observable.Create<Unit>(observer =>
            {
                UnityEngine.Events.UnityAction click = () => observer.OnNext(Unit.Default);
                button.onClick.AddListener(click);
                return Disposable.Create(() => button.onClick.RemoveListener(click));
            });
        }
    }
}
