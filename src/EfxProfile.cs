using UnityEngine;

/// <summary>
/// Set on each effect prefab: where the effect sits on its owner and how it follows it.
/// </summary>
public class EfxProfile : MonoExtension
{
    public DUMMY_POINT dummyPoint;
    public EFX_BIND_TYPE bindType;
}
