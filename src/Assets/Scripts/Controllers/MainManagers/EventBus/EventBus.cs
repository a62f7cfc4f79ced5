/*
 * A single bus, created on first use, that maps each topic to its list of subscribers. Subscribe
 * skips a subscriber already on that topic. Publish stamps the topic on the message, then calls
 * each subscriber synchronously, in subscription order.
 */
using System.Collections.Generic;

namespace Controllers.MainManagers.EventBus
{
    /// <summary>
    /// Game-wide publish/subscribe: subscribers get every message published to the topics they subscribed to
    /// </summary>
    public class EventBus
    {
        private static EventBus _instance;

        private readonly Dictionary<Topic, List<ISubscriber>> _subscribers = new Dictionary<Topic, List<ISubscriber>>();

        public static EventBus Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new EventBus();
                }
                return _instance;
            }
        }

        public void Subscribe(Topic topic, ISubscriber subscriber)
        {
            if (!_subscribers.ContainsKey(topic))
            {
                _subscribers[topic] = new List<ISubscriber>();
            }

            if (!_subscribers[topic].Contains(subscriber))
            {
                _subscribers[topic].Add(subscriber);
            }
        }

        public void Unsubscribe(Topic topic, ISubscriber subscriber)
        {
            if (_subscribers.ContainsKey(topic))
            {
                // Removing a subscriber that is not listed does nothing, and the topic's list
                // stays even when it empties.
                _subscribers[topic].Remove(subscriber);
            }
        }

        public void Publish(Topic topic, BaseEventBusMessage message)
        {
            // With no subscriber ever added for the topic, the message goes out unstamped and
            // reaches nobody.
            if (!_subscribers.ContainsKey(topic))
            {
                return;
            }

            message.MessageType = topic;

            // a subscriber may unsubscribe while it handles the message
            var subscribers = new List<ISubscriber>(_subscribers[topic]);
            foreach (var subscriber in subscribers)
            {
                // Iterating the copy also means a subscriber added during handling misses this
                // message.
                subscriber.ReceiveMessage(message);
            }
        }
    }
}
