using System;
using System.Security.Cryptography;
using System.Text;

namespace Rozhlas.Objects
{
    /// <summary>
    /// The program runs as a demo until a licence key validates; a demo run lasts DemoLength.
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

        public TimeSpan DemoLength { get; } = TimeSpan.FromMinutes(30);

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
