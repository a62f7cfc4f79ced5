/*
 * Keeps a list of distinct subscribers and passes each published message type and optional body to
 * every live subscriber in turn.
 */
using System.Collections.Generic;

namespace Controllers.MainManagers.ModelViewEvent
{
    public class ModelViewEventLink
    {
        /// <summary>
        ///     Interacting subscribers must implement IModelViewSubscriber interface
        /// </summary>
        private readonly List<IModelViewSubscriber> _subscribers = new List<IModelViewSubscriber>();


        public void Subscribe(IModelViewSubscriber subscriber)
        {
            // The Contains check stops a subscriber from being added twice and then getting each
            // message twice.
            if (!_subscribers.Contains(subscriber))
            {
                _subscribers.Add(subscriber);
            }
        }

        public void Unsubscribe(IModelViewSubscriber subscriber)
        {
            if (_subscribers.Contains(subscriber))
            {
                _subscribers.Remove(subscriber);
            }
        }

        public void Publish(string type, object body = null)
        {
            //iterate from end to beginning because subscribers can remove itself
            for (int i = _subscribers.Count - 1; i >= 0; i--)
            {
                // Null entries are pruned while publishing. A subscriber added during a publish
                // lands past the starting index, so it gets no message this round.
                if (_subscribers[i] == null)
                {
                    _subscribers.RemoveAt(i);
                    continue;
                }
                
                _subscribers[i].OnNewMessage(type, body);
            }
        }
    }
}
