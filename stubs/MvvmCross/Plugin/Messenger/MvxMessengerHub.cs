// Stands in for the MvvmCross Messenger plugin (not served by any registry here): hands each
// message, on the publishing thread, to the subscribers of its type at the time it is published.
using System;
using System.Collections.Generic;
using System.Linq;

namespace MvvmCross.Plugin.Messenger
{
    public class MvxMessengerHub : IMvxMessenger
    {
        private readonly Dictionary<Type, Dictionary<MvxSubscriptionToken, Action<MvxMessage>>> _subscriptions =
            new Dictionary<Type, Dictionary<MvxSubscriptionToken, Action<MvxMessage>>>();

        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage
        {
            var token = new MvxSubscriptionToken();
            lock (_subscriptions)
            {
                if (!_subscriptions.TryGetValue(typeof(TMessage), out var subscribers))
                    _subscriptions[typeof(TMessage)] = subscribers = new Dictionary<MvxSubscriptionToken, Action<MvxMessage>>();
                // The delivery action is held strongly in this stub, unlike MvvmCross, whose
                // default weak reference lets a subscription lapse once nothing holds its token.
                subscribers[token] = message => deliveryAction((TMessage)message);
            }
            return token;
        }

        public void Unsubscribe<TMessage>(MvxSubscriptionToken subscriptionToken) where TMessage : MvxMessage
        {
            lock (_subscriptions)
            {
                if (_subscriptions.TryGetValue(typeof(TMessage), out var subscribers))
                    subscribers.Remove(subscriptionToken);
            }
        }

        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            List<Action<MvxMessage>> deliveries;
            lock (_subscriptions)
            {
                if (!_subscriptions.TryGetValue(message.GetType(), out var subscribers))
                    return;
                deliveries = subscribers.Values.ToList();
            }
            foreach (var delivery in deliveries)
                delivery(message);
        }
    }
}
