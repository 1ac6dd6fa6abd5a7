// Stand-in for the Messenger library (MSNPSharp); the Messenger service itself is not rebuilt.
// Setting a Contact's Status stands for the presence notice the service would send.
using System;

namespace MSNPSharp
{
    /// <summary>
    /// This stub has only four states, whereas MSNPSharp's PresenceStatus also has others, such as
    /// Hidden and Idle.
    /// </summary>
    public enum PresenceStatus
    {
        Offline,
        Online,
        Busy,
        Away
    }

    public class StatusChangedEventArgs : EventArgs
    {
        public PresenceStatus OldStatus;

        public StatusChangedEventArgs(PresenceStatus oldStatus)
        {
            OldStatus = oldStatus;
        }
    }

    public class Contact
    {
        public string Mail;
        PresenceStatus status = PresenceStatus.Offline;

        public event EventHandler<StatusChangedEventArgs> ContactOnline;
        public event EventHandler<StatusChangedEventArgs> ContactOffline;
        public event EventHandler<StatusChangedEventArgs> StatusChanged;

        public Contact(string mail)
        {
            Mail = mail;
        }

        public bool Online
        {
            get { return status != PresenceStatus.Offline; }
        }

        public PresenceStatus Status
        {
            get { return status; }
            set
            {
                PresenceStatus old = status;
                status = value;
                EventHandler<StatusChangedEventArgs> handler;
                if (old == PresenceStatus.Offline && value != PresenceStatus.Offline)
                    handler = ContactOnline;
                else if (old != PresenceStatus.Offline && value == PresenceStatus.Offline)
                    handler = ContactOffline;
                else
                    handler = StatusChanged;
                if (handler != null)
                    handler(this, new StatusChangedEventArgs(old));
            }
        }
    }
}
