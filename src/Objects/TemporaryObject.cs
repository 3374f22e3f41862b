using System;
using System.IO;

namespace EvsaTix.Objects
{
    /// <summary>
    /// A temporary file that is deleted on Dispose.
    /// </summary>
    public class TemporaryObject : IDisposable
    {
        public string Path { get; private set; }

        /// <summary>
        /// With create the empty file is made now, which reserves its name; otherwise only a free
        /// name is given.
        /// </summary>
        public static TemporaryObject CreateFile(bool create)
        {
            var path = System.IO.Path.GetTempFileName();
            if (!create)
                File.Delete(path);
            return new TemporaryObject() { Path = path };
        }

        public void Dispose()
        {
            if (File.Exists(Path))
                File.Delete(Path);
        }
    }
}
