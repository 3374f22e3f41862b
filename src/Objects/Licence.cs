using System;
using System.Security.Cryptography;
using System.Text;

namespace Rozhlas.Objects
{
    /// <summary>
    /// The program runs as a demo until a licence key validates; a demo run lasts 30 minutes
    /// from the licence's creation, and DemoLength is the time of it that is left.
    /// The vendor's key scheme is not part of these sources, so no key validates here and the
    /// program stays in demo.
    /// </summary>
    public class Licence
    {
        public Licence()
        {
            Reset();
        }

        public bool IsDemo { get; private set; }

        public string Key { get; private set; }

        /// <summary>
        /// Counted on a clock that only runs forward, so setting the system clock back doesn't
        /// lengthen the demo; never below zero.
        /// </summary>
        public TimeSpan DemoLength
        {
            get
            {
                var left = TimeSpan.FromMinutes(30) - m_demo.Elapsed;
                return left > TimeSpan.Zero ? left : TimeSpan.Zero;
            }
        }

        readonly System.Diagnostics.Stopwatch m_demo = System.Diagnostics.Stopwatch.StartNew();

        /// <summary>
        /// Identifies this installation (machine and user) for the registration.
        /// </summary>
        public string InstallID
        {
            get
            {
                var hash = SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "\\" + Environment.UserName));
                return Convert.ToHexString(hash, 0, 8);
            }
        }

        /// <summary>
        /// Leaves demo only for a valid key. Without the vendor's scheme no key is valid.
        /// </summary>
        public void ValidateKey(string key)
        {
            Reset();
        }

        public void Reset()
        {
            Key = null;
            IsDemo = true;
        }
    }
}
