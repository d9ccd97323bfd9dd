// Stand-in for Syroot.Windows.IO.KnownFolders (Windows shell folders; not served): the Downloads
// folder of this user, created when missing.
using System;
using System.IO;

namespace Syroot.Windows.IO
{
    public enum KnownFolderType
    {
        Downloads
    }

    public class KnownFolder
    {
        public KnownFolder(KnownFolderType type)
        {
            Path = Directory.CreateDirectory(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), type.ToString())).FullName;
        }

        public string Path { get; }
    }
}
