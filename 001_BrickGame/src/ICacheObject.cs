/// <summary>
/// Lets an object store and report the key it is cached under.
/// </summary>
public interface ICacheObject
{
    object GetCacheKey();
    void SetCacheKey(object key);
}
