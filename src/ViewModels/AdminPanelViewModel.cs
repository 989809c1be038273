/*
 * Drives the admin screen: copying the database file, exporting all cards to JSON, importing cards
 * from the newest JSON file, and navigating to other screens. Each long operation shows a starting
 * message and a progress indicator, does its work, reports success or the exception text through
 * the dialog service, then hides progress. Export and import run on a worker thread via Task.Run,
 * so their dialog messages are posted to the main thread through the dispatcher without being
 * awaited. The panel's visibility flag is set by a messenger message that is only listened to
 * between ViewAppearing and ViewDisappearing.
 */
using System;
using MvvmCross;
using MvvmCross.ViewModels;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using System.Windows.Input;
using Citable.Core.Interfaces;
using Citable.Core.Models;
using Citable.Core.Parameters;
using System.Threading.Tasks;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Collections.Generic;
using MvvmCross.Base;
using MvvmCross.Plugin.Messenger;
using Citable.Core.Messages;

namespace Citable.Core.ViewModels
{
    public class AdminPanelViewModel : MvxViewModel
    {
        private IMvxNavigationService _navigationService;
        private IDatabaseAccess _databaseAccess;
        private IMvxMessenger _messenger;
        private IDialogService _dialogService;
        private ICardService _cardService;
        /// <summary>
        /// Resolved from the IoC container in the constructor rather than injected; used to post
        /// dialog calls from worker threads to the main thread.
        /// </summary>
        private IMvxMainThreadAsyncDispatcher _dispatcher;
        private MvxSubscriptionToken _tokenShowAdminPanel;
        private bool _showAdminPanel;

        public AdminPanelViewModel(
            IMvxNavigationService navigationService,
            IDatabaseAccess databaseAccess,
            IMvxMessenger messenger,
            IDialogService dialogService,
            ICardService cardService)
        {
            _navigationService = navigationService;
            _databaseAccess = databaseAccess;
            _messenger = messenger;
            _dialogService = dialogService;
            _cardService = cardService;
            _dispatcher = Mvx.IoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>();
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            // Subscribing here and unsubscribing in ViewDisappearing keeps the handler active only
            // while the view is shown.
            _tokenShowAdminPanel = _messenger.Subscribe<ShowAdminPanelMessage>(OnShowAdminPanelMessage);
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
            _messenger.Unsubscribe<ShowAdminPanelMessage>(_tokenShowAdminPanel);
        }

        /// <summary>
        /// Set to true when a ShowAdminPanelMessage arrives; SetProperty raises the change
        /// notification for the binding.
        /// </summary>
        public bool ShowAdminPanel { get => _showAdminPanel; set => SetProperty(ref _showAdminPanel, value); }

        private void OnShowAdminPanelMessage(ShowAdminPanelMessage message) => ShowAdminPanel = true;

        public ICommand CopyDatabaseCommand
        {
            // Each read of the property builds a new command; MvxNotifyTask starts the async copy
            // without the command awaiting it.
            get => new MvxCommand(()
                => MvxNotifyTask.Create(async () => await CopyDatabaseToCitableDirectoryAsync()));
        }

        /// <summary>
        /// Copies the database file to the path from DatabasePathInCitableDirectory with an async
        /// stream copy on the calling thread; FileMode.Create overwrites any file already there. On
        /// any exception its message is shown with hints about an open database and permissions,
        /// and HideProgress runs after either outcome.
        /// </summary>
        async Task CopyDatabaseToCitableDirectoryAsync()
        {
            _dialogService.ShowMessage("Database copying started.");
            _dialogService.ShowProgress();
            try
            {
                string databasePath = _databaseAccess.DatabasePath();
                string databasePathInCitableDirectory = _databaseAccess.DatabasePathInCitableDirectory();
                using (Stream source = File.OpenRead(databasePath))
                using (FileStream destination = new FileStream(databasePathInCitableDirectory, FileMode.Create, FileAccess.Write))
                    await source.CopyToAsync(destination);
                _dialogService.ShowMessage("Database copied successfully." + Environment.NewLine +
                        Environment.NewLine +
                        databasePathInCitableDirectory);
            }
            catch (Exception e)
            {
                _dialogService.ShowMessage(e.Message + Environment.NewLine +
                        Environment.NewLine +
                        "1. If you already opened the database, please close and reopen the app." + Environment.NewLine +
                        "2. Check app permissions.");
            }
            _dialogService.HideProgress();
        }

        public ICommand CopyDatabaseToJsonCommand
        {
            get => new MvxAsyncCommand(CopyDatabaseToJsonToCitableDirectoryAsync);
        }

        /// <summary>
        /// Writes every card returned for CardStatus.None to a file named by appending ".json" to
        /// the full copy path, so a path P becomes P.json rather than having its extension
        /// replaced.
        /// </summary>
        async Task CopyDatabaseToJsonToCitableDirectoryAsync()
        {
            _dialogService.ShowMessage("Export started.");
            _dialogService.ShowProgress();

            await Task.Run(() =>
            {
                try
                {
                    string databasePath = _databaseAccess.DatabasePath();
                    string jsonPath = _databaseAccess.DatabasePathInCitableDirectory() + ".json";
                    // ToList forces the query before the file is created, so a read failure leaves
                    // no file behind.
                    List<Card> cards = _cardService.GetCards(CardStatus.None).ToList();

                    using (StreamWriter file = File.CreateText(jsonPath))
                    {
                        // TypeNameHandling.Auto adds a "$type" property to items whose runtime
                        // type differs from the declared Card element type; ResolveCardType reads
                        // it back on import.
                        JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
                        { TypeNameHandling = TypeNameHandling.Auto });
                        serializer.Serialize(file, cards);
                    }

                    _dispatcher.ExecuteOnMainThreadAsync(() =>
                    {
                        _dialogService.ShowMessage("Export successful.");
                    });
                }
                catch (Exception e)
                {
                    _dispatcher.ExecuteOnMainThreadAsync(() =>
                    {
                        _dialogService.ShowMessage(e.Message + Environment.NewLine +
                            Environment.NewLine +
                            "Check app permissions.");
                    });
                }
            });

            _dialogService.HideProgress();
        }

        public ICommand ImportJsonCommand
        {
            get => new MvxAsyncCommand(ImportNotesFromJsonAsync);
        }

        /// <summary>
        /// Finds the newest .json file in the Citable directory, parses it into cards and stores
        /// each as a new card. If locating the file fails or none is found, a message is shown and
        /// the rest is skipped.
        /// </summary>
        async Task ImportNotesFromJsonAsync()
        {
            _dialogService.ShowMessage("Import started.");
            _dialogService.ShowProgress();

            await Task.Run(() =>
            {
                FileInfo jsonFileInfo = null;
                try
                {
                    var directory = new DirectoryInfo(_databaseAccess.CitableDirectoryPath());
                    // Only extensions exactly equal to ".json" match, since the comparison is
                    // case-sensitive; the latest LastWriteTime wins, and a directory without such
                    // files yields null.
                    var newestJsonFile = (from f in directory.GetFiles()
                                          where f.Extension == ".json"
                                          orderby f.LastWriteTime descending
                                          select f).FirstOrDefault();
                    if (newestJsonFile != null)
                        jsonFileInfo = newestJsonFile;
                    else _dispatcher.ExecuteOnMainThreadAsync(()
                        => _dialogService.ShowMessage("No JSON found in Citable directory."));
                }
                catch (Exception e)
                {
                    _dispatcher.ExecuteOnMainThreadAsync(()
                        => _dialogService.ShowMessage(e.Message + Environment.NewLine +
                            Environment.NewLine +
                            "Check app permissions."));
                }

                if (jsonFileInfo != null)
                {
                    IEnumerable<Card> cards;
                    // Read and parse errors are reported and end the import before any card is
                    // stored, so HideProgress still runs.
                    try
                    {
                        using (StreamReader reader = new StreamReader(jsonFileInfo.FullName))
                        {
                            string json = reader.ReadToEnd();
                            // Automatic type handling is off here; the concrete type for each item
                            // is chosen by ResolveCardType instead.
                            JsonSerializerSettings deserializingSettings = new JsonSerializerSettings
                            {
                                TypeNameHandling = TypeNameHandling.None
                            };
                            JsonSerializer serializer = JsonSerializer.Create(deserializingSettings);
                            // The top level must be a JSON array; each element is converted to the
                            // type its "$type" names, or to Card. ToList forces every conversion
                            // inside this try.
                            cards = JArray.Parse(json)
                                .Select(item => (Card)item.ToObject(ResolveCardType(item), serializer))
                                .ToList();
                        }
                    }
                    catch (Exception e)
                    {
                        _dispatcher.ExecuteOnMainThreadAsync(()
                            => _dialogService.ShowMessage(e.Message));
                        return;
                    }
                    foreach (Card card in cards)
                    {
                        // The Id read from the file is reset to 0, so the exported Id is not
                        // passed to CreateCard.
                        card.Id = 0;
                        // A failing card is reported and skipped; the loop continues and the
                        // success message is still posted afterwards.
                        try
                        {
                            _cardService.CreateCard(card);
                        }
                        catch (Exception e)
                        {
                            _dispatcher.ExecuteOnMainThreadAsync(()
                                => _dialogService.ShowMessage(e.Message));
                        }
                    }
                    _dispatcher.ExecuteOnMainThreadAsync(()
                        => _dialogService.ShowMessage("Import successful."));
                }
            });

            _dialogService.HideProgress();
        }

        /// <summary>
        /// Missing, empty or non-object "$type" gives plain Card. Otherwise the name is cut at its
        /// first comma, e.g. "A.B, C" gives "A.B", and looked up only in the assembly defining
        /// Card; a name not found there, or a type not assignable to Card, throws
        /// JsonSerializationException, which the import reports.
        /// </summary>
        private static Type ResolveCardType(JToken item)
        {
            string typeName = (item as JObject)?["$type"]?.Value<string>();
            if (string.IsNullOrEmpty(typeName))
                return typeof(Card);
            Type type = typeof(Card).Assembly.GetType(typeName.Split(',')[0].Trim());
            if (type == null || !typeof(Card).IsAssignableFrom(type))
                throw new JsonSerializationException("Unsupported card type: " + typeName);
            return type;
        }

        /// <summary>
        /// Each read builds a new command that starts navigation through MvxNotifyTask without
        /// awaiting it.
        /// </summary>
        public ICommand NavigateToPermanentlyDeletedCardsViewModel
        {
            get => new MvxCommand(()
                    => MvxNotifyTask.Create(async () => await _navigationService.Navigate<PermanentlyDeletedCardsListViewModel>()));
        }

        public ICommand NavigateToMainViewModel
        {
            get => new MvxCommand(()
                    => MvxNotifyTask.Create(async () => await _navigationService.Navigate<MainViewModel>()));
        }

        public ICommand NavigateToAboutViewModel
        {
            get => new MvxCommand(()
                    => MvxNotifyTask.Create(async () => await _navigationService.Navigate<AboutViewModel>()));
        }
    }
}
