// Stand-in for the MvvmCross Messenger plugin (not served here): publish/subscribe hub, written from the app's callers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace MvvmCross.Plugin.Messenger
{
    public abstract class MvxMessage
    {
        protected MvxMessage(object sender)
        {
            Sender = sender ?? throw new ArgumentNullException(nameof(sender));
        }

        public object Sender { get; }
    }

    public enum MvxReference
    {
        Weak,
        Strong
    }

    /// <summary>
    /// Keeps a subscription: disposing it unsubscribes. A weak subscription lives as long as its
    /// token, which holds the only strong reference to the action.
    /// </summary>
    public sealed class MvxSubscriptionToken : IDisposable
    {
        private readonly Action _dispose;
        private readonly object _keepAlive;

        public MvxSubscriptionToken(Guid id, Action dispose, object keepAlive)
        {
            Id = id;
            _dispose = dispose;
            _keepAlive = keepAlive;
        }

        public Guid Id { get; }

        public void Dispose() => _dispose();
    }

    public interface IMvxMessenger
    {
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak)
            where TMessage : MvxMessage;

        void Unsubscribe<TMessage>(MvxSubscriptionToken subscriptionId) where TMessage : MvxMessage;

        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
    }

    /// <summary>Delivers each published message on the publishing thread to the live subscribers of its exact type.</summary>
    public class MvxMessengerHub : IMvxMessenger
    {
        private readonly Dictionary<Type, Dictionary<Guid, Func<Action<object>>>> _subscriptions = new Dictionary<Type, Dictionary<Guid, Func<Action<object>>>>();

        /// <summary>
        /// The stub has no SubscribeOnMainThread or SubscribeOnThreadPoolThread, which MvvmCross's
        /// hub offers, so every delivery here runs on the publishing thread.
        /// </summary>
        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak)
            where TMessage : MvxMessage
        {
            var id = Guid.NewGuid();
            Func<Action<object>> delivery;
            if (reference == MvxReference.Strong)
            {
                delivery = () => message => deliveryAction((TMessage)message);
            }
            else
            {
                var weakAction = new WeakReference<Action<TMessage>>(deliveryAction);
                delivery = () => weakAction.TryGetTarget(out var action) ? message => action((TMessage)message) : null;
            }
            lock (_subscriptions)
            {
                if (!_subscriptions.TryGetValue(typeof(TMessage), out var ofType))
                    _subscriptions[typeof(TMessage)] = ofType = new Dictionary<Guid, Func<Action<object>>>();
                ofType[id] = delivery;
            }
            return new MvxSubscriptionToken(id, () => Unsubscribe(id), deliveryAction);
        }

        public void Unsubscribe<TMessage>(MvxSubscriptionToken subscriptionId) where TMessage : MvxMessage
        {
            if (subscriptionId != null)
                Unsubscribe(subscriptionId.Id);
        }

        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            List<KeyValuePair<Guid, Func<Action<object>>>> subscribers;
            lock (_subscriptions)
            {
                subscribers = _subscriptions.TryGetValue(message.GetType(), out var ofType) ? ofType.ToList() : new List<KeyValuePair<Guid, Func<Action<object>>>>();
            }
            foreach (var subscriber in subscribers)
            {
                var action = subscriber.Value();
                if (action == null)
                    Unsubscribe(subscriber.Key);
                else
                    action(message);
            }
        }

        private void Unsubscribe(Guid id)
        {
            lock (_subscriptions)
            {
                foreach (var ofType in _subscriptions.Values)
                    ofType.Remove(id);
            }
        }
    }

    /// <summary>Loaded by the core setup's plugin scan: makes the hub the app's IMvxMessenger.</summary>
    [MvxPlugin]
    public class Plugin : IMvxPlugin
    {
        public void Load() => Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMvxMessenger, MvxMessengerHub>();
    }
}
