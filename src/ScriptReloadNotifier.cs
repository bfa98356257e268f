using UnityEngine;
using UnityEditor.Callbacks;

/// <summary>
/// Editor side: once the editor has reloaded the scripts, tells every loaded
/// IScriptReloadListener.
/// </summary>
public static class ScriptReloadNotifier
{
    [DidReloadScripts]
    private static void OnScriptsReloaded()
    {
        foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
        {
            IScriptReloadListener listener = behaviour as IScriptReloadListener;
            if (listener != null)
            {
                listener.OnScriptReload();
            }
        }
    }
}
