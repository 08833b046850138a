/*
 * Keeps a set of rooms, each with a difficulty, a base weight and themes, and draws room ids at
 * random, weighted toward a target difficulty and theme set. addRoom and removeRoom fill parallel
 * collections keyed by id, Initialize turns them into one weight per room, and Next samples from
 * those weights. Initialize must run after the last add or remove and before Next, because Next
 * reads random and the Weight entry of every listed id.
 */
using System;
using System.Collections.Generic;
using static MaskGame.Room;

namespace MaskGame
{
    public class Pool
    {
        /// <summary>
        /// Base of the falloff for rooms easier than the target: each difficulty unit below halves
        /// the weight.
        /// </summary>
        static public readonly float coefLeft = 0.5f;
        /// <summary>
        /// Slope of the falloff for rooms harder than the target; the weight reaches zero at
        /// 1/coefRight = 2 units above it.
        /// </summary>
        static public readonly float coefRight = 0.5f;

        private List<int> RoomIDs;
        private Dictionary<int, float> Difficulty;
        private Dictionary<int, List<Room.Theme>> Themes;
        private Dictionary<int, float> BaseWeight;
        private Random random;

        private Dictionary<int, float> Weight;

        public Pool()
        {
            RoomIDs = new List<int>(15);
            Difficulty = new Dictionary<int, float>();
            BaseWeight = new Dictionary<int, float>();
            Themes = new Dictionary<int, List<Room.Theme>>();
        }

        /// <summary>
        /// A duplicate id makes the dictionary Add calls throw.
        /// </summary>
        public void addRoom(int id, float difficulty, float baseweight, params Room.Theme[] themes)
        {
            RoomIDs.Add(id);
            Difficulty.Add(id, difficulty);
            BaseWeight.Add(id, baseweight);
            Themes.Add(id, new List<Room.Theme>(themes));
        }

        public void removeRoom(int id)
        {
            RoomIDs.Remove(id);
            Difficulty.Remove(id);
            BaseWeight.Remove(id);
            Themes.Remove(id);
        }

        public void Initialize(float difficulty, params Room.Theme[] themes)
        {
            Console.WriteLine("Room pool initialized with " + difficulty + " difficulty");
            random = new Random();
            Weight = new Dictionary<int, float>();
            for (int i = 0; i < RoomIDs.Count; i++)
            {
                float w = 0;

                // A room counts only if it shares at least one theme with the requested ones, so
                // with no themes passed every room gets weight zero.
                bool hasthemes = false;
                foreach (Theme t in Themes[RoomIDs[i]])
                {
                    foreach (Theme t2 in themes)
                    {
                        if (t == t2)
                        {
                            hasthemes = true;
                        }
                    }
                }
                if (hasthemes)
                {
                    // With target 3, a room at 1 gets 0.5^2 = 0.25, a room at 4 gets 1 - 0.5*1 =
                    // 0.5, and a room at 5 or above fails both tests and keeps 0, before scaling
                    // by base weight.
                    if (Difficulty[RoomIDs[i]] < difficulty)
                    {
                        w = (float)Math.Pow(coefLeft, difficulty - Difficulty[RoomIDs[i]]);
                    }
                    else if (Difficulty[RoomIDs[i]] < difficulty + (1 / coefRight))
                    {
                        w = 1 - (coefRight * (Difficulty[RoomIDs[i]] - difficulty));
                    }
                    w *= BaseWeight[RoomIDs[i]];
                }

                Weight.Add(RoomIDs[i], w);
            }
        }

        public int Next()
        {
            Dictionary<int, float> cumulative = new Dictionary<int, float>();
            float overallTotal = 0;
            for (int i = 0; i < RoomIDs.Count; i++)
            {
                overallTotal += Weight[RoomIDs[i]];
                cumulative[RoomIDs[i]] = overallTotal;
            }

            // The draw lies in [0, overallTotal), and each room covers a slice of that range as
            // wide as its weight, in RoomIDs order.
            float choice = (float)random.NextDouble() * overallTotal;
            int index;
            // Linear scan for the first cumulative total above the draw; a room with zero weight
            // never gets picked, since its total equals the one before it, unless every weight is
            // zero and the scan stops at the last room.
            for (index = 0; index < RoomIDs.Count - 1 && choice >= cumulative[RoomIDs[index]]; index++) ;

            return RoomIDs[index];
        }

        public override string ToString()
        {
            string w = "";
            // Shows the weights from the last Initialize, not rooms added since.
            foreach (int i in Weight.Keys)
            {
                w += i + ":" + Weight[i] + ", ";
            }
            return "Pool : Count=" + RoomIDs.Count + " weights=" + w;
        }
    }
}
