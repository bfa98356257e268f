/// <summary>
/// Told when the editor has reloaded the scripts, so it can set up again what the reload cleared.
/// </summary>
public interface IScriptReloadListener
{
    void OnScriptReload();
}
