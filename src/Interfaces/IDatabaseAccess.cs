/*
 * Contract that supplies three path strings for the database and its directory.
 */
namespace Citable.Core.Interfaces
{
    public interface IDatabaseAccess
    {
        string DatabasePath();
        string CitableDirectoryPath();
        string DatabasePathInCitableDirectory();

    }
}
