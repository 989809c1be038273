using System;
using System.IO;
using Citable.Core.ViewModels;
using ConsolePlatform;
using Xunit;

namespace Citable.Core.Tests
{
    /// <summary>
    /// Each test starts the program as the console does, on a fresh data folder.
    /// </summary>
    public class JobTests : IDisposable
    {
        private readonly string _dataFolder = Path.Combine(Path.GetTempPath(), "citable-" + Guid.NewGuid());
        private readonly StringWriter _output = new StringWriter();
        private Setup _setup;

        public JobTests()
        {
            _setup = new Setup(_dataFolder, _output);
        }

        public void Dispose() => Directory.Delete(_dataFolder, true);

        [Fact]
        public void StartOpensTheAdminPanel()
        {
            Assert.IsType<AdminPanelViewModel>(_setup.Pages.Top);
            Assert.Equal(1, _setup.Pages.Count);
        }
    }
}
