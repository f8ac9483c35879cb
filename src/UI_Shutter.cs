using System.Collections;


/// <summary>
/// Screen-covering shutter with no content of its own; GlobalUi activates it and calls the
/// inherited Open and Close, passing their callbacks.
/// </summary>
public class UI_Shutter : UI_ManagerCore
{


    void InitParts()
    {
        if (!IsInitPart)
        {
            IsInitPart = true;
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        Init();
        InitParts();
    }

    protected override IEnumerator InitFn()
    {
        yield return null;
    }

    protected override IEnumerator EndFn()
    {
        yield return null;
    }
}
