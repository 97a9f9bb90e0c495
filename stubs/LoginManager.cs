// Stand-in for the Recorder's sign-in to its server, which can't be had here. It signs in the
// local user and offers the two folders that a meeting recording may be uploaded to. Its ids are
// made from the user's name, so they stay the same from run to run.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Talmevel.Recorder
{
    /// <summary>
    /// The signed-in user and that user's upload folders.
    /// </summary>
    public class LoginManager
    {
        public Guid UserID { get; } = StableId("user");
        public Guid DefaultFolderId { get; } = StableId("default folder");
        public string DefaultFolderName { get; } = "My Recordings";
        public Guid SandboxFolderId { get; } = StableId("sandbox folder");
        public string SandboxFolderName { get; } = "Sandbox";

        private static Guid StableId(string what)
        {
            using (MD5 md5 = MD5.Create())
            {
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.UserDomainName + "\\" + Environment.UserName + ":" + what)));
            }
        }
    }
}
