// Stand-in for the Squirrel.Windows package (not served here; plain stand-in): the update feed and
// installer are not rebuilt, so no update is ever found, nothing is applied, no shortcut is made and
// no install/update/uninstall event ever arrives.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Squirrel
{
    public class UpdateInfo
    {
        public List<string> ReleasesToApply { get; } = new List<string>();
    }

    public class UpdateManager : IDisposable
    {
        public UpdateManager(string urlOrPath)
        {
        }

        public Task<UpdateInfo> CheckForUpdate()
        {
            return Task.FromResult(new UpdateInfo());
        }

        public Task UpdateApp(Action<int> progress = null)
        {
            return Task.CompletedTask;
        }

        public void CreateShortcutForThisExe()
        {
        }

        public void RemoveShortcutForThisExe()
        {
        }

        public void Dispose()
        {
        }
    }

    public static class SquirrelAwareApp
    {
        public static void HandleEvents(Action<Version> onInitialInstall = null, Action<Version> onAppUpdate = null,
            Action<Version> onAppUninstall = null)
        {
        }
    }
}
