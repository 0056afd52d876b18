/*
 * Process-wide entry point for the console link. Init wires the TCP host's incoming messages into
 * LoupedeckDataHandler and starts the layout handler, and ChangeLoupedeckLayout serializes a
 * layout and sends it back over the same host. The single instance is created lazily under a lock.
 */
using Common.Loupedeck.DataModels;
using Common.Loupedeck.Managers;
using Common.Loupedeck.TCPHost;
using Newtonsoft.Json;

namespace Common.Loupedeck
{
    public class LoupedeckService
    {
        private static readonly object syncRoot = new object();
        private readonly LoupedeckHost _loupedeckHost;
        private static LoupedeckService _instance;
        public static LoupedeckService Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both saw null from each building one.
                if (_instance == null)
                {
                    lock (syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new LoupedeckService();
                        }
                    }
                }

                return _instance;
            }
        }
        private LoupedeckDataHandler _recievedDataHandler;
        private LoupedeckService()
        {
            _loupedeckHost = new LoupedeckHost();
        }
        public void Init()
        {
            // The handler is created before the event is subscribed and the host started, so the
            // first message never finds it null.
            _recievedDataHandler = new LoupedeckDataHandler();
            _loupedeckHost.DataRecieved += OnDataRecieved;
            _loupedeckHost.Start();
            LoupedeckLayoutsHandler.Instance.Start();
        }
        private void OnDataRecieved(LoupedeckRecievedData data)
        {
            if (!data.IsValid) 
                return;
            _recievedDataHandler.ProcessLoupedeckRecievedDate(data);
        }
        internal void ChangeLoupedeckLayout(LoupedeckLayoutData mode)   
        {
            string jsonString = JsonConvert.SerializeObject(mode);
            if (string.IsNullOrEmpty(jsonString))
                return;
            _loupedeckHost.SendMessage(jsonString);
        }
    }
}
