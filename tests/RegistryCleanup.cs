using System;
using Microsoft.Win32;
using Xunit;

// The tests share the registry keys that they write, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Talmevel.Recorder.Tests
{
    /// <summary>
    /// Deletes, at the end of a test, the first key on the path that did not exist at its start.
    /// </summary>
    internal sealed class RegistryCleanup : IDisposable
    {
        private readonly RegistryKey m_hive;
        private readonly string m_createdKey;

        public RegistryCleanup(RegistryKey hive, string path)
        {
            m_hive = hive;
            string[] names = path.Split('\\');
            for (int count = 1; count <= names.Length && m_createdKey == null; count++)
            {
                string candidate = string.Join("\\", names, 0, count);
                using (RegistryKey key = hive.OpenSubKey(candidate))
                {
                    m_createdKey = key == null ? candidate : null;
                }
            }
        }

        public void Dispose()
        {
            if (m_createdKey != null)
            {
                m_hive.DeleteSubKeyTree(m_createdKey, false);
            }
        }
    }
}
