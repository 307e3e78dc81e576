/*
 * Declares one parameterless HandleUserPreferences call for implementers.
 */
namespace TelveTro.Common.Settings
{
    public interface IUserPreferencesHandler
    {
        void HandleUserPreferences();
    }
}
