/// <summary>
/// An enum with the single value Filled.
/// </summary>
public enum LoadingEffectType
{
    Filled
}
