/*
 * Reads a setting by key, as a plain string or as a path.
 */
namespace TelveTro.Common
{
    public interface ISettingReader
    {
        string GetString(string key);
        string GetPath(string key);
    }
}
