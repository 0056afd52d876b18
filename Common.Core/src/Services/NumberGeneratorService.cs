/*
 * Hands out layer-name numbers, sequential numeric IDs and random GUID strings. The state is
 * static, so every instance shares the same counters. The constructor creates the number list only
 * if none exists yet.
 */
using Common.Core.Managers;
using Common.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Common.Core.Services
{
    /// <summary>
    /// Menages layers numbering, Guids and IDs
    /// </summary>
    public class NumberGeneratorService : INumberGeneratorService
    {
        private const int LayerNameStartNumber = 0;

        static uint _nextID;
        static LinkedList<int> _usedLayerNameNumbers;

        public NumberGeneratorService()
        {
            Init();
        }

        private void Init()
        {
            if (_usedLayerNameNumbers == null)
            {
                _usedLayerNameNumbers = new LinkedList<int>();
            }
        }

        /// <summary>
        /// Returns one more than the last number in use, or 0 when none are in use, so the list
        /// stays ascending without duplicates. Starting from [0, 1, 2], removing 1 makes the next
        /// number 3, while removing 2 makes it 2.
        /// </summary>
        public int GetNextLayerNameNumber()
        {
            int nextNumber = LayerNameStartNumber;

            if (_usedLayerNameNumbers.Any())
            {
                nextNumber = _usedLayerNameNumbers.Last.Value;
                nextNumber++;
            }

            _usedLayerNameNumbers.AddLast(nextNumber);

            return nextNumber;
        }

        public void RemoveLayerNameNumberFromUse(int number)
        {
            // Layer always removed twice
            if (_usedLayerNameNumbers.Contains(number))
            {
                _usedLayerNameNumbers.Remove(number);
            }
        }

        /// <summary>
        /// IDs start at 0 and are never reset, not even by ClearCache.
        /// </summary>
        public uint GetNextID()
        {
            uint nextID = _nextID;
            _nextID++;

            return nextID;
        }

        public string GetNextGUID()
        {
            return Guid.NewGuid().ToString();
        }

        public void ClearCache()
        {
            _usedLayerNameNumbers = new LinkedList<int>();
        }
    }
}
