// Stands in for the phone platform: the file paths and dialogs that the core asks it for.
using System.IO;
using Citable.Core;
using Citable.Core.Interfaces;

namespace ConsolePlatform
{
    public class DatabaseAccess : IDatabaseAccess
    {
        private readonly string _dataFolder;

        public DatabaseAccess(string dataFolder)
        {
            _dataFolder = dataFolder;
        }

        public string DatabasePath() => Path.Combine(_dataFolder, Constants.OFFLINE_DATABASE_NAME);

        public string CitableDirectoryPath() => Directory.CreateDirectory(Path.Combine(_dataFolder, Constants.APP_NAME)).FullName;

        public string DatabasePathInCitableDirectory() => Path.Combine(CitableDirectoryPath(), Constants.OFFLINE_DATABASE_NAME);
    }

    public class DialogService : IDialogService
    {
        private readonly TextWriter _output;

        public DialogService(TextWriter output)
        {
            _output = output;
        }

        public void ShowMessage(string message) => _output.WriteLine("Message: " + message);

        public void ShowProgress() => _output.WriteLine("(progress shown)");

        public void HideProgress() => _output.WriteLine("(progress hidden)");
    }
}
