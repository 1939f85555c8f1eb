using System;
using UnityEngine;

namespace HoldemHand
{
    /// <summary>
    /// Represents a 5 card poker hand.
    /// </summary>
    public class Hand : IComparable
    {
        #region Types

        /// <summary>
        /// Hand Types
        /// </summary>
        public enum HandTypes
        {
			/// <summary>
			/// Declared from weakest to strongest, so the underlying values rank hand categories in
			/// ascending order.
			/// </summary>
			HighCard,
            Pair,
            TwoPair,
            Trips,
            Straight,
            Flush,
            FullHouse,
            FourOfAKind,
            StraightFlush
        }
        #endregion

        // This Hand holds no cards, so any two hands rank equal; every hand ranks above null.
        public int CompareTo(object obj)
        {
            return obj == null ? 1 : obj is Hand ? 0 : throw new ArgumentException("Object is not a Hand");
        }
    }
}
