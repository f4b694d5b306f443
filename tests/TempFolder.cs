/*
 * Gives each test its own directory under the system temp path, named with a new GUID so
 * concurrent tests do not collide. PathOf builds file paths inside it, and Dispose deletes it with
 * all its contents.
 */
using System;
using System.IO;

namespace TriggerAction.CommonHelpers.Tests
{
    /// <summary>
    /// テスト用の一時フォルダ（Disposeで中身ごと削除する）
    /// </summary>
    internal sealed class TempFolder : IDisposable
    {
        public TempFolder()
        {
            Root = Path.Combine(Path.GetTempPath(), "commonhelpers-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Root);
        }

        public string Root { get; }

        public string PathOf(string name)
        {
            return Path.Combine(Root, name);
        }

        public void Dispose()
        {
            // The existence check keeps Dispose from throwing when the folder is already gone.
            if (Directory.Exists(Root))
            {
                Directory.Delete(Root, true);
            }
        }
    }
}
