/*
 * Gathers static helpers: a list printer, an adjacency test, mappings from a facing direction to
 * unit vectors for forward, left, right and back, and a queue that holds each element at most
 * once. The four direction methods agree with each other: left and right are the forward vector
 * turned a quarter turn each way, and back is its negation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GarroTix.NetworkedCombatSystem;
using UnityEngine;

namespace PS3
{
    public static class Tools
    {
        /// <summary>
        /// Wraps each item in brackets with a trailing comma and space, so items 1 and 2 give
        /// "{[1], [2], }" and an empty list gives "{}".
        /// </summary>
        public static string ToString(IEnumerable list)
        {
            var strList = "{";
            foreach(var item in list)
            {
                strList += "["+item.ToString()+"], ";
            }
            strList += "}";
            return strList;
        }

        /// <summary>
        /// Compares each axis separately, so any cell within one step counts as adjacent, diagonals
        /// and the same point included; (0,0) and (1,1) pass, while (0,0) and (2,0) fail.
        /// </summary>
        public static bool IsAdjacent (Vector2 a, Vector2 b)
        {
            if (Mathf.Abs(a.x - b.x) > 1f)
                return false;
            if (Mathf.Abs(a.y - b.y) > 1f)
                return false;
            return true;
        }

        public static Vector2 DirectionToForwardVector (UnitDirections direction)
        {
            switch(direction)
            {
                case UnitDirections.West :
                    return new Vector2 (-1, 0);
                case UnitDirections.North:
                    return new Vector2(0, 1);
                case UnitDirections.East:
                    return new Vector2(1, 0);
                case UnitDirections.South :
                    return new Vector2(0, -1);
                // Any value outside the four directions maps to the zero vector, here and in the
                // three methods below.
                default :
                    return new Vector2(0, 0);
            }
        }
        public static Vector2 DirectionToLeftVector (UnitDirections direction)
        {
            switch(direction)
            {
                case UnitDirections.West :
                    return new Vector2(0, -1);
                case UnitDirections.North:
                    return new Vector2(-1, 0);
                case UnitDirections.East:
                    return new Vector2(0, 1);
                case UnitDirections.South :
                    return new Vector2(1, 0);
                default :
                    return new Vector2(0, 0);
            }
        }
        public static Vector2 DirectionToRightVector (UnitDirections direction)
        {
            switch(direction)
            {
                case UnitDirections.West :
                    return new Vector2(0, 1);
                case UnitDirections.North:
                    return new Vector2(1, 0);
                case UnitDirections.East:
                    return new Vector2(0, -1);
                case UnitDirections.South :
                    return new Vector2(-1, 0);
                default :
                    return new Vector2(0, 0);
            }
        }
        public static Vector2 DirectionToBackVector (UnitDirections direction)
        {
            switch(direction)
            {
                case UnitDirections.West :
                    return new Vector2(1, 0);
                case UnitDirections.North:
                    return new Vector2(0, -1);
                case UnitDirections.East:
                    return new Vector2(-1, 0);
                case UnitDirections.South :
                    return new Vector2(0, 1);
                default :
                    return new Vector2(0, 0);
            }
        }

        /// <summary>
        /// Keeps insertion order in the linked list and uses the dictionary keys as a membership
        /// set; the stored values are never read.
        /// </summary>
        public sealed class UniqueQueue<T>
        {
            private readonly LinkedList<T> list;
            private readonly Dictionary<T, int> dictionary;

            public UniqueQueue()
            {
                list = new LinkedList<T>();
                dictionary = new Dictionary<T, int>();
            }

            /// <summary>
            /// Uses the given collections as they are, and Enqueue's duplicate check needs the
            /// dictionary keys to match the list entries.
            /// </summary>
            public UniqueQueue(LinkedList<T> list, Dictionary<T, int> dictionary)
            {
                this.list = list;
                this.dictionary = dictionary;
            }

            public int Count
            {
                get
                {
                    return list.Count;
                }
            }

            public T Dequeue()
            {
                if (list.Count == 0)
                {
                    throw new InvalidOperationException("The queue is empty");
                }

                var element = list.First.Value;
                // Removing the key lets the same element be enqueued again later.
                dictionary.Remove(element);
                list.RemoveFirst();
                return element;
            }

            public void Enqueue(T element)
            {
                dictionary[element] = 0;
                // The dictionary grows only when the key is new, so enqueuing A twice leaves one A
                // in the list.
                if (dictionary.Count > list.Count)
                {
                    list.AddLast(element);
                }
            }

        }

    }
}
