using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace TeltaVel.Classes
{
    /// <summary>
    /// Keeps one copy of the app running by holding the lock file open with FileShare.None. A
    /// second copy's open fails with IOException, and that copy returns false.
    /// </summary>
    public sealed class SingleInstanceApplicationLock : IDisposable
    {
        private FileStream _stream;
        private readonly String _lockFilePath;

        public SingleInstanceApplicationLock()
        {
            _lockFilePath = MyUtils.GetFileName("TeltaVel.lock");
        }

        /// <summary>
        /// Tries to acquire an exclusive lock on the application. This function will return immediately with a value indicating whether the lock has been acquired.
        /// </summary>
        public bool TryAcquireExclusiveLock()
        {
            try
            {
#pragma warning disable CA1416 // Validate platform compatibility
                // DeleteOnClose removes the file when the stream is disposed, so a normal exit
                // leaves no lock file. A second call reuses the stream already held.
                if (_stream == null)
                    _stream = new FileStream(_lockFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite,
                        FileShare.None, 4096, FileOptions.DeleteOnClose);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        #pragma warning restore CA1416 // Validate platform compatibility

        /// <summary>  
        /// Releases the application lock if it has been previously acquired. 
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposing the stream releases the lock and deletes the file.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
                _stream?.Dispose();
        }
    }
}
