/*
 * Drives a fixed ten-page tutorial. The constructor fills a dictionary keyed 0 to 9, CurrentPage
 * selects the shown page, and the page commands step that index by one while CanMoveForward and
 * CanMoveBackward report whether a neighbouring key exists. Finishing stores ShowTutorial as false
 * and, if no character sheets exist yet, opens the add-sheet screen before closing.
 */
using AmbrosiaCharacterSheets.Core.Helpers;
using AmbrosiaCharacterSheets.Core.Models;
using AmbrosiaCharacterSheets.Core.Services.DataStore;
using MvvmCross.Core.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace AmbrosiaCharacterSheets.Core.ViewModels
{
    public class TutorialViewModel : MvxViewModel
    {
        public class TutorialPage
        {
            /// <summary>
            /// False when ImagePath is null or empty; the text-only constructor leaves it null.
            /// </summary>
            public bool ShowImage
            {
                get
                {
                    return !string.IsNullOrEmpty(ImagePath);
                }
            }
            public string ImagePath { get; set; }
            public string Text { get; set; }

            public TutorialPage()
            {
            }

            public TutorialPage(string text)
            {
                Text = text;
            }

            public TutorialPage(string imagePath, string text)
            {
                ImagePath = imagePath;
                Text = text;
            }
        }

        private int _currentPage;
        private Dictionary<int, TutorialPage> _tutorialPages;

        public int CurrentPage
        {
            get
            {
                return _currentPage;
            }
            // No bounds check: a value outside the dictionary's keys makes CurrentTutorialPage
            // throw KeyNotFoundException. The three dependents are raised so the buttons and page
            // content refresh together.
            set
            {
                _currentPage = value;
                RaisePropertyChanged(() => CurrentPage);
                RaisePropertyChanged(() => CanMoveForward);
                RaisePropertyChanged(() => CanMoveBackward);
                RaisePropertyChanged(() => CurrentTutorialPage);
            }
        }

        public TutorialPage CurrentTutorialPage
        {
            get
            {
                return _tutorialPages[_currentPage];
            }
        }

        public bool CanMoveForward
        {
            get
            {
                // For example, on page 9 key 10 is absent, so this is false. On page 0,
                // CanMoveBackward looks for key -1 and is false.
                return _tutorialPages.ContainsKey(_currentPage + 1);
            }
        }

        public bool CanMoveBackward
        {
            get
            {
                return _tutorialPages.ContainsKey(_currentPage - 1);
            }
        }

        private IAmbrosiaDatabaseService _ambrosiaDatabaseService;

        public MvxCommand PageForward
        {
            get
            {
                return new MvxCommand(() =>
                {
                    // Steps without checking any bound; the limit is expressed only through
                    // CanMoveForward and CanMoveBackward.
                    CurrentPage++;
                });
            }
        }
        public MvxCommand PageBackward
        {
            get
            {
                return new MvxCommand(() =>
                {
                    CurrentPage--;
                });
            }
        }
        public MvxCommand FinishTutorial
        {
            get
            {
                return new MvxCommand(() =>
                {
                    // Reads, edits and writes back the whole settings object, so the other
                    // settings keep their stored values.
                    ApplicationSettings applicationSettings = _ambrosiaDatabaseService.GetApplicationSettings();
                    applicationSettings.ShowTutorial = false;
                    _ambrosiaDatabaseService.UpdateApplicationSettings(applicationSettings);
                    // The add-sheet view is shown before this one closes.
                    if (_ambrosiaDatabaseService.GetCharacterSheetsSummary().Count() == 0)
                    {
                        ShowViewModel<AddCharacterSheetViewModel>();
                    }
                    Close(this);
                });
            }
        }

        public TutorialViewModel(IAmbrosiaDatabaseService ambrosiaDatabaseService)
        {
            _ambrosiaDatabaseService = ambrosiaDatabaseService;
            // Keys must run without gaps from 0, because navigation moves by one and checks for
            // the key next to the current one. A gap would stop paging at that point, and a
            // repeated key would make Add throw.
            _tutorialPages = new Dictionary<int, TutorialPage>();
            _tutorialPages.Add(0, new TutorialPage("general1", MultiLanguage.GetString("TutorialGeneral1")));
            _tutorialPages.Add(1, new TutorialPage("general2", MultiLanguage.GetString("TutorialGeneral2")));
            _tutorialPages.Add(2, new TutorialPage("general3", MultiLanguage.GetString("TutorialGeneral3")));
            _tutorialPages.Add(3, new TutorialPage("abilityscores1", MultiLanguage.GetString("TutorialAbilityScores1")));
            _tutorialPages.Add(4, new TutorialPage("abilityscores2", MultiLanguage.GetString("TutorialAbilityScores2")));
            _tutorialPages.Add(5, new TutorialPage("abilityscores3", MultiLanguage.GetString("TutorialAbilityScores3")));
            _tutorialPages.Add(6, new TutorialPage("combat1", MultiLanguage.GetString("TutorialCombat1")));
            _tutorialPages.Add(7, new TutorialPage("combat2", MultiLanguage.GetString("TutorialCombat2")));
            _tutorialPages.Add(8, new TutorialPage("magic1", MultiLanguage.GetString("TutorialMagic1")));
            _tutorialPages.Add(9, new TutorialPage("magic2", MultiLanguage.GetString("TutorialMagic2")));
        }
    }
}
