using System.Collections.Generic;

/// <summary>
/// Messages between models and views by message type: listeners subscribe to a type and every
/// SendMessage of that type reaches them in the order they subscribed.
/// </summary>
public class MessageCenter
{
    public delegate void MessageDelivery(KeyValuesUpdate kv);

    private static readonly Dictionary<string, MessageDelivery> _listeners = new Dictionary<string, MessageDelivery>();

    public static void AddMsgListener(string messageType, MessageDelivery handler)
    {
        MessageDelivery current;
        _listeners.TryGetValue(messageType, out current);
        _listeners[messageType] = current + handler;
    }

    public static void RemoveMsgListener(string messageType, MessageDelivery handler)
    {
        MessageDelivery current;
        if (_listeners.TryGetValue(messageType, out current))
        {
            current -= handler;
            if (current == null)
            {
                _listeners.Remove(messageType);
            }
            else
            {
                _listeners[messageType] = current;
            }
        }
    }

    /// <summary>
    /// A type nobody listens to is dropped.
    /// </summary>
    public static void SendMessage(string messageType, KeyValuesUpdate kv = null)
    {
        MessageDelivery handler;
        if (_listeners.TryGetValue(messageType, out handler))
        {
            handler(kv);
        }
    }
}
