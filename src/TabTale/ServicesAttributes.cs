/*
 * Declares strange signal types for social network events, a notification data record, and two
 * local-notification services. NullNotifications keeps scheduled notifications in an in-memory
 * list, and UnityNotifications forwards every call to its own NullNotifications instance. Both
 * services hand the resolver an initializer built from an empty coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.command.impl;
using TabTale;

namespace TabTale
{
    public class SocialNetworkAppRequestSignal : strange.extensions.signal.impl.Signal<bool, string> { }

    public class SocialNetworkUserNameReadySignal : strange.extensions.signal.impl.Signal<string> { }

    public class SocialNetworkUserEmailReadySignal : strange.extensions.signal.impl.Signal<string> { }

    public class SocialNetworkServerVerificationCompleteSignal : strange.extensions.signal.impl.Signal<SocialNetwork> { }

    /// <summary>
    /// Holds values fixed at construction; there are no setters.
    /// </summary>
    public class LocalGameNotification : ILocalGameNotifiation
    {
        string _body;
        string _title;
        string _image;
        DateTime _time;
        /// <summary>
        /// Parameter order is title, body, image, time, which differs from the field order.
        /// </summary>
        public LocalGameNotification(string title, string body, string image, DateTime time)
        {
            this._title = title;
            this._body = body;
            this._time = time;
            this._image = image;
        }

        public string Title
        {
            get { return _title; }
        }

        public string Image
        {
            get { return _image; }
        }

        public string Body
        {
            get { return _body; }
        }

        public DateTime Time
        {
            get { return _time; }
        }
    }

    public class NullNotifications : ILocalNotificationServices, IService
    {
        /// <summary>
        /// Grows with each Schedule call and nothing here removes entries, so duplicates
        /// accumulate.
        /// </summary>
        IList<LocalGameNotification> _pending = new List<LocalGameNotification>();
        public NullNotifications()
        {
        }
        public ILocalGameNotifiation Schedule(string title, string body, string image, DateTime time)
        {
            var data = new LocalGameNotification(title, body, image, time);
            _pending.Add(data);
            return data;
        }

        public IEnumerable<ILocalGameNotifiation> Pending
        {
            // The result is not a copy: enumerating it later shows notifications scheduled since.
            get { return _pending.Cast<ILocalGameNotifiation>(); }
        }

        public ITask GetInitializer(IServiceResolver resolver)
        {
            // Init yields nothing, so the task has no work to do.
            return resolver.TaskFactory.FromEnumerableAction(Init);
        }

        IEnumerator Init()
        {
            yield break;
        }
    }

    public class UnityNotifications : UnityEngine.MonoBehaviour, ILocalNotificationServices, IService
    {
        /// <summary>
        /// Each component owns a separate instance, so Pending is not shared between components.
        /// </summary>
        NullNotifications _null = new NullNotifications();
        public UnityNotifications()
        {
        }

        public ILocalGameNotifiation Schedule(string title, string body, string image, DateTime time)
        {
            return _null.Schedule(title, body, image, time);
        }

        public IEnumerable<ILocalGameNotifiation> Pending
        {
            get { return _null.Pending; }
        }

        public ITask GetInitializer(IServiceResolver resolver)
        {
            return resolver.TaskFactory.FromEnumerableAction(Init);
        }

        IEnumerator Init()
        {
            yield break;
        }
    }
}
