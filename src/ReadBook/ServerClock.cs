/*
 * Singleton that groups callbacks under a long time key: AddCell appends an action to the cell
 * whose time matches, or creates a new cell for that time. Cells are kept in the public
 * mClockCells list in the order of their first use, not sorted by time. Remove and Update have
 * empty bodies.
 */
using System;
using System.Collections.Generic;
using SolreLor;

namespace ReadBook
{
    public class ServerClock : TSingleton<ServerClock>
    {
        public class ClockCell
        {
            public long time;
            public List<Action> actions;
            public ClockCell()
            {
                actions = new List<Action>();
            }
        }

        public ServerClock()
        {
            mClockCells = new List<ClockCell>();
        }

        public List<ClockCell> mClockCells;
        public void AddCell(long time, Action action)
        {
            // A linear search for an equal time, so AddCell(100, a) followed by AddCell(100, b)
            // gives one cell holding [a, b] instead of two cells.
            ClockCell cell = mClockCells.Find((item) => { return item.time == time; });
            if (cell == null)
            {
                cell = new ClockCell()
                {
                    time = time
                };
                mClockCells.Add(cell);
            }

            // The action is added as given, with no check for null or for an action already in the
            // list.
            cell.actions.Add(action);
        }

        public void Remove(long time)
        {

        }

        public void Update()
        {

        }
    }
}
