// Stand-in for Android.Content of the Android platform (Mono.Android): contexts, intents and
// broadcast receivers. Receivers registered through any context are held system-wide, as Android
// does; SendOrderedBroadcast delivers an intent to each receiver whose filter names its action,
// in registration order, until one aborts it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.Content
{
    public class Context
    {
        private static readonly List<(BroadcastReceiver Receiver, IntentFilter Filter)> Registered = new();

        public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (Registered)
            {
                Registered.Add((receiver, filter));
            }
            return null;
        }

        /// <summary>As on Android, unregistering a receiver that is not registered throws.</summary>
        public void UnregisterReceiver(BroadcastReceiver receiver)
        {
            lock (Registered)
            {
                if (Registered.RemoveAll(r => r.Receiver == receiver) == 0)
                {
                    throw new ArgumentException($"Receiver not registered: {receiver}");
                }
            }
        }

        public void SendOrderedBroadcast(Intent intent, string receiverPermission)
        {
            List<BroadcastReceiver> receivers;
            lock (Registered)
            {
                receivers = Registered.Where(r => r.Filter.HasAction(intent.Action)).Select(r => r.Receiver).Distinct().ToList();
            }
            foreach (var receiver in receivers)
            {
                receiver.Aborted = false;
                receiver.OnReceive(this, intent);
                if (receiver.Aborted)
                {
                    break;
                }
            }
        }
    }

    public class Intent
    {
        private readonly Dictionary<string, object> _extras = new();

        public Intent(string action)
        {
            Action = action;
        }

        public string Action { get; }

        public Intent PutExtra(string name, object value)
        {
            _extras[name] = value;
            return this;
        }

        public object GetParcelableExtra(string name) => _extras.TryGetValue(name, out var value) ? value : null;
    }

    public class IntentFilter
    {
        private readonly List<string> _actions = new();

        public IntentFilter(string action)
        {
            _actions.Add(action);
        }

        public bool HasAction(string action) => _actions.Contains(action);
    }

    public abstract class BroadcastReceiver
    {
        internal bool Aborted;

        public abstract void OnReceive(Context context, Intent intent);

        /// <summary>Stops an ordered broadcast from reaching the receivers after this one.</summary>
        public void InvokeAbortBroadcast() => Aborted = true;
    }
}
