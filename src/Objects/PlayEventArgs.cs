/*
 * Event data holding one settable flag, Start, given to the constructor.
 */
using System;

namespace Rozhlas.Objects
{
    public class PlayEventArgs : EventArgs
    {
        public PlayEventArgs(bool start)
        {
            this.Start = start;
        }

        public bool Start { get; set; }
    }
}
