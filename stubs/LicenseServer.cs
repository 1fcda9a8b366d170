// Stand-in for the maker's licence server, which can't be had: it refuses every registration,
// so recovering and restoring stay behind RequireRegisterUC.
namespace UndoIt
{
    public static class LicenseServer
    {
        /// <summary>
        /// Asks the licence server to register the key to the e-mail; true when it accepts.
        /// </summary>
        public static bool Register(string email, string licenseKey)
        {
            return false;
        }
    }
}
