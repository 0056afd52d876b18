/*
 * Lazily created singleton that hands out mail senders. Each GetMailSender call returns a new
 * MAPI-based sender.
 */
using Common.Core.Interfaces;
using Common.Core.Models.Email.MAPI;

namespace Common.Core.Models.Email
{
    public class MailSenderFactory
    {
        private static readonly object syncRoot = new object();

        static MailSenderFactory _instance;
        public static MailSenderFactory Instance
        {
            get
            {
                // Double-checked locking: the second null check inside the lock stops two threads
                // that both saw null from creating two instances.
                if (_instance == null)
                {
                    lock (syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new MailSenderFactory();
                        }
                    }
                }

                return _instance;
            }
        }

        private MailSenderFactory()
        {
        }

        public IMailSender GetMailSender()
        {
            return new MapiMailSender();
        }
    }
}
