/// <summary>
/// True when Unity reports the application sandbox as broken.
/// </summary>
public class NetworkDefine
{
    public static bool IsRootDevice { get { return UnityEngine.Application.sandboxType == UnityEngine.ApplicationSandboxType.SandboxBroken; } }
}
