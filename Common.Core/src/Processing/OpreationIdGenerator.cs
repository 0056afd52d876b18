/*
 * Increments a shared counter under a lock so each concurrent call advances it once, starting from
 * 1; once it equals long.MaxValue, the next call resets it to 0.
 */
using Common.Core.Interfaces;

namespace Common.Core.Processing
{
    public class OpreationIdGenerator : IOpreationIdGenerator
    {
        ulong _lastID;
        private object _sync = new object();

        public ulong GetId()
        {
            lock (_sync)
            {
                if (_lastID != long.MaxValue)
                {
                    ++_lastID;
                }
                else
                {
                    _lastID = 0;
                }

                return _lastID;
            }
        }
    }
}
