/*
 * App-wide constants; the database file name is the app name plus ".db".
 */
namespace Citable.Core
{
    public class Constants
    {
        public const string OFFLINE_DATABASE_NAME = APP_NAME + ".db";
        public const string APP_NAME = "Citable";
    }
}
