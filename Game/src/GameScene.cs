/*
 * Runs a swipe-to-match colour game as a single Unity component: a stack of bricks shows palette
 * colours, and each brick must be swiped toward the side whose indicator shows the same colour,
 * against a countdown. Update handles input for the shared Variable._GameState (Menu, Ready, Play,
 * Pause). FixedUpdate drives the clock, the menu's demo slides and the indicator countdowns. A
 * round goes StartGame → ReadyGame → ControlReady (Play) → Pause or EndGame, and returns through
 * ReturnToMenu, with named coroutines animating the UI pins between states. Brick colours come
 * from a bag of unused palette indices (PopColourIndex/PushColourIndex), and settings, per-mode
 * high scores and achievement flags persist through CryptoPlayerPrefs and are reported to the
 * platform social service when the player is signed in.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using ixraLor;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using GooglePlayGames;
using Math = ixraLor.Math;



#pragma warning disable 0168



public class GameScene : MonoBehaviour
{
    /// <summary>
    /// Mode chosen in StartGame; _gameType (one or two indicators active) and _gameDirection
    /// (whether the swipe sense is flipped) are derived from it there, so all three are always set
    /// together.
    /// </summary>
    private GameMode _gameMode;
    private GameType _gameType;
    private GameDirection _gameDirection;

    /// <summary>
    /// Bag of palette indices no brick currently shows; PopColourIndex draws from it,
    /// PushColourIndex refills it, and ResetUnpickedColours rebuilds it for the current palette.
    /// </summary>
    private List<int> _unpickedColours = new List<int>();
    /// <summary>
    /// How many bricks currently use each palette index; its 10 slots, like the 10 swatch images,
    /// cap the palette size the code can index.
    /// </summary>
    private int[] _numberOfColourUse = new int[10];

    /// <summary>
    /// Palette picked in the options, kept apart from Variable._CurrentPalette so ReadyGame can
    /// restore it after black-and-white mode has swapped in its own palette.
    /// </summary>
    private Color32[] _colourModeGamePalette;

    /// <summary>
    /// Brick currently held under the finger; set on touch down in ControlPlay and cleared by
    /// CheckBrick or ResetGameEntities.
    /// </summary>
    private Brick _selectBrick;

    /// <summary>
    /// Bricks in the stack: 5 for every mode but Hardcore, which uses 6; brick height, the colour
    /// helpers and the menu demo all read it.
    /// </summary>
    private int _numberOfBricks = 5;
    /// <summary>
    /// Swipe sensitivity cycled 0, 1, 2 in the options; Start replaces this initial value with the
    /// stored one, and UpdateInputSensitivity maps it to _minimalSlidingDistance.
    /// </summary>
    private int _inputSensitivity = 3;
    /// <summary>
    /// Palette index each side indicator currently asks for; -1 until ResetIndicator first runs for
    /// that side.
    /// </summary>
    private int _leftIndicatorColourIndex = -1;
    private int _rightIndicatorColourIndex = -1;

    /// <summary>
    /// Seconds left in the round; starts at 60 and counts down in UpdatePlay except in Hardcore. It
    /// also gates the resume button, which works only while it is above 0.
    /// </summary>
    private int _time;
    /// <summary>
    /// Consecutive correct swipes; TakeDemerit resets it to 0, and it drives the bonus on every
    /// third match and the combo achievements.
    /// </summary>
    private int _combo;
    private int _score;
    private int _highScore;
    /// <summary>
    /// Score shown on screen, which climbs one point at a time toward _score in UpdatePlay.
    /// </summary>
    private int _displayScore;

    /// <summary>
    /// Accumulates step time and takes one second off _time each time it passes 1.
    /// </summary>
    private float _tickTock;
    /// <summary>
    /// Speed multiplier for the indicator countdowns; 1 at the start of a round and score / 250
    /// once the score passes 250.
    /// </summary>
    private float _difficult;
    /// <summary>
    /// Menu demo timing: a brick slides after each _autoPlayInterval, and the interval is redrawn
    /// between 0.5 and 1.5 seconds each time.
    /// </summary>
    private float _autoPlaytimer;
    private float _autoPlayInterval;

    /// <summary>
    /// Indicator countdowns: -1 marks an inactive indicator, 0 a freshly shown one, and passing 5
    /// costs a demerit.
    /// </summary>
    private float _leftIndicatorTimer;
    private float _rightIndicatorTimer;
    /// <summary>
    /// Time until the displayed score next steps up; the interval shrinks when the gap to the real
    /// score is large.
    /// </summary>
    private float _scoreDisplayTimer;
    private float _scoreDisplayInterval;
    /// <summary>
    /// Highest music pitch applied this round, so the pitch only rises while time runs low;
    /// ReadyGame resets it to 1.
    /// </summary>
    private float _previousMusicPitch;
    private float _musicPitch;

    /// <summary>
    /// Scale of the banner area against its design size, and the resulting banner height in UI
    /// units; both are set in UpdateStaicVariable and push the game view down.
    /// </summary>
    private float _advertViewRatio;
    private float _advertViewHeight;
    /// <summary>
    /// Target x positions UpdateIndicatorPosition eases the indicator images toward; 0 shows an
    /// indicator fully, and minus or plus its width hides it.
    /// </summary>
    private float _leftIndicatorPosition;
    private float _rightIndicatorPosition;

    /// <summary>
    /// Drag length in pixels a quick flick must also exceed to count: 0, 10% or 5% of the screen
    /// width depending on sensitivity.
    /// </summary>
    private float _minimalSlidingDistance;
    /// <summary>
    /// Drag length in pixels, a quarter of the screen width, past which a drag counts whatever the
    /// release speed.
    /// </summary>
    private float _defaultSlidingDistance;

    /// <summary>
    /// Ring of five bonus labels used in turn by TweenShowBonusText, so up to five bonus popups can
    /// animate at once.
    /// </summary>
    private UIShadowText[] _bonusText;
    private int _bonusTextIndex;

    /// <summary>
    /// Options palette choice, 0 to 7, wrapped at both ends and stored under its own preference
    /// key.
    /// </summary>
    private int _selectPaletteIndex;

    private TouchPoint _touchPoint;
    
    #region UIPINS
    /// <summary>
    /// Parent of every menu screen; the menu tweens move this pin to bring one child screen into
    /// view.
    /// </summary>
    private UIPin _menuUIPin;
    /// <summary>
    /// Ten colour swatches in two rows of five; UpdateSamplesColour shows only as many as the
    /// palette has colours.
    /// </summary>
    private UIImage[] _colourSampleImages = new UIImage[10];
    #region Menu UI
    #region Main Menu UI
    private UIPin _mainMenuPin;
    private UIImage _titleImage;
    private UIBoard _gameStartButton;
    private UIBoard _optionsButton;
    private UIBoard _menuLeaderBoardButton;
    private UIBoard _menuAchievementsButton;
    private UIBoard _howToPlayButton;
    private UIBoard _creditsButton;
    #endregion

    #region Select Mode UI
    private UIPin _selectMenuPin;
    private UIBoard _selectMenuBackButton;
    private UIBoard _oneWayModeButton;
    private UIBoard _twoWayModeButton;
    private UIBoard _reverseOneWayModeButton;
    private UIBoard _reverseTwoWayModeButton;
    private UIBoard _blackAndWhiteModeButton;
    private UIBoard _hardcoreModeButton;
    #endregion

    #region How To Play UI
    private UIPin _howToPlayMenuPin;
    private UIImage _howToPlayBackButton;
    private UIImage _howToPlayArrowImage;
    private UIImage _howToPlayArrowImage2;
    private UIShadowText _howToPlayDescriptionText;
    private UIShadowText _howToPlayDescriptionText2;
    #endregion 

    #region Option UI
    private UIBoard _optionMenuBackButton;
    private UIBoard _optionSoundToggleButton;
    private UIBoard _optionMusicToggleButton;

    private UIBoard _adjustingInputSensitivityButton;

    private UIBoard _sampleChangeUpButton;
    private UIBoard _sampleChangeDownButton;

    private UIShadowText _optionSoundToggleText;
    private UIShadowText _optionMusicToggleText;
    private UIShadowText _adjustingInputSensitivityText;
    private UIShadowText _sampleIndexText;
    #endregion

    #region Credit UI
    private UIBoard _creditMenuBackButton;
    private UIBoard _composerButton;
    private UIBoard _homepageButton;
    private UIImage _flipDuckButton;
    private UIImage _castleDuckButton;
    #endregion
    #endregion

    #region Ready UI
    private UIPin _readyUIPin;
    private UIShadowText _readyHighScoreText;
    #endregion

    #region Play UI
    private UIPin _gameViewPin;
    private UISprite _localAdvertBanner;
    private UIShadowText _timeText;
    private UIShadowText _scoreText;
    private UIShadowText _pauseHelpText;
    private UIShadowText _comboText;
    private UIBoard _pauseButton;
    private UIImage _leftIndicatorImage;
    private UIImage _rightIndicatorImage;
    private UIImage _leftDirectionImage;
    private UIImage _rightDirectionImage;
    private UISprite _modeImage;
    private UIShadowText _modeText;
    #endregion 

    #region Pause UI
    private UIPin _pauseUIPin;
    private UIBoard _resumeButton;
    private UIBoard _retryButton;
    private UIBoard _pauseLeaderBoardButton;
    private UIBoard _pauseAchievementsButton;
    private UIBoard _mainMenuButton;
    private UISprite _pauseSoundToggleButton;
    private UISprite _pauseMusicToggleButton;
    private UIShadowText _newHighScoreText;
    private UIShadowText _pauseScoreText;
    private UIShadowText _pauseHighScoreText;
    private UIShadowText _resumeText;
    #endregion 
    #endregion

    /// <summary>
    /// True while the player counts as not signed in to the platform social service; ReportScore
    /// and CheckAchievements do nothing while it holds.
    /// </summary>
    private bool _isLocalGame = true;


    /// <summary>
    /// Per-frame input handling, chosen by the shared game state.
    /// </summary>
    void Update()
    {
        switch (Variable._GameState)
        {
            case GameState.Menu:
                ControlMenu();
                break;
            case GameState.Ready:
                ControlReady();
                break;
            case GameState.Play:
                ControlPlay();
                break;
            case GameState.Pause:
                ControlPause();
                break;
        }
    }


    #region Control Menu
    /// <summary>
    /// Handles menu taps. A press only plays a click and returns; an action fires only when press
    /// and release land on the same button (CheckButtonDownUp), so sliding off a button cancels it.
    /// </summary>
    private void ControlMenu()
    {
        // Input is polled and hit-tested first so the down and up queries below see this frame's
        // touch.
        Controller.GetTouchControl(0);
        UIManager.CheckButtonTouch(0);
        if (Controller.GetTouchState(0) == ControllerState.Down)
        {
            if (UIManager.GetDownedButton(0))
                Audio.PlayEffect((int)EffectSoundIndex.Down);

            return;
        }

        if (!UIManager.CheckButtonDownUp(0))
            return;

        UIEntity entity = UIManager.GetUppedButton(0);

        // Each branch below starts a named tween; stopping it by name first keeps two runs from
        // animating the same pin at once.
        if (entity == _gameStartButton)
        {
            StopCoroutine("TweenFadeSelectMenuUI");
            StartCoroutine("TweenFadeSelectMenuUI", 1);
        }
        else if (entity == _selectMenuBackButton)
        {
            StopCoroutine("TweenFadeSelectMenuUI");
            StartCoroutine("TweenFadeSelectMenuUI", 0);
        }
        else if (entity == _oneWayModeButton)
        {
            StartGame(GameMode.OneWay);
        }
        else if (entity == _twoWayModeButton)
        {
            StartGame(GameMode.TwoWay);
        }
        else if (entity == _reverseOneWayModeButton)
        {
            StartGame(GameMode.ReverseOneWay);
        }
        else if (entity == _reverseTwoWayModeButton)
        {
            StartGame(GameMode.ReverseTwoWay);
        }
        else if (entity == _blackAndWhiteModeButton)
        {
            StartGame(GameMode.BlackAndWhite);
        }
        else if (entity == _hardcoreModeButton)
        {
            StartGame(GameMode.Hardcore);
        }
        else if (entity == _optionsButton)
        {
            StopCoroutine("TweenMoveMainMenuUIHorizontal");
            StartCoroutine("TweenMoveMainMenuUIHorizontal", 1);
        }
        else if (entity == _menuLeaderBoardButton)
        {
            ShowLeaderboard();
        }
        else if (entity == _menuAchievementsButton)
        {
            ShowAchievements();
        }
        else if (entity == _howToPlayButton)
        {
            // Opening the guide from the menu marks the normal-direction guide as seen, so the
            // first normal-mode game then skips it.
            if (CryptoPlayerPrefs.GetInt("nbcbio_is_seen_normal_how_to_play", 0) == 0)
                CryptoPlayerPrefs.SetInt("nbcbio_is_seen_normal_how_to_play", 1);

            // The guide opened from the menu always shows the normal-direction version.
            SetHowToPlay(GameMode.OneWay);

            StopCoroutine("TweenMoveMainMenuUIHorizontal");
            StartCoroutine("TweenMoveMainMenuUIHorizontal", 2);
        }
        else if (entity == _creditsButton)
        {
            StopCoroutine("TweenMoveMainMenuUIVertical");
            StartCoroutine("TweenMoveMainMenuUIVertical", 2);

            // Credits play their own track, and the credits back button restores the default one.
            Audio.ChangeMusic((int)MusicIndex.Credit, false);
        }
        else if (entity == _howToPlayBackButton)
        {
            // When StartGame opened the guide on a first play, the select screen is still active,
            // so leaving the guide starts the round; opened from the main menu, it just slides
            // back.
            if (_selectMenuPin.Active)
            {
                ReadyGame();
                TogglePlayUIButton(true);

                StopCoroutine("TweenMoveMainMenuUIVertical");
                StartCoroutine("TweenMoveMainMenuUIVertical", 1);

                StopCoroutine("TweenMoveMainMenuUIHorizontal");
                // Index 3 waits about a second and then snaps the menu back to the centre column
                // while the vertical tween moves the menu off screen.
                StartCoroutine("TweenMoveMainMenuUIHorizontal", 3);
            }
            else
            {
                StopCoroutine("TweenMoveMainMenuUIHorizontal");
                StartCoroutine("TweenMoveMainMenuUIHorizontal", 0);
            }
        }
        else if (entity == _optionMenuBackButton)
        {
            StopCoroutine("TweenMoveMainMenuUIHorizontal");
            StartCoroutine("TweenMoveMainMenuUIHorizontal", 0);
        }
        else if (entity == _optionSoundToggleButton)
        {
            // The options labels and the pause-screen toggle sprites show the same settings, so
            // both are refreshed on every change.
            Audio.TurnEffect(!Audio.IsTurnUpEffect, false);

            _optionSoundToggleText._Text = Locale.GetString(Audio.IsTurnUpEffect ? (int)ModeNameIndex.Up : (int)ModeNameIndex.Silent);
            _optionSoundToggleText.UpdateSelf();

            _pauseSoundToggleButton._SpriteIndex = Audio.IsTurnUpEffect ? 0 : 1;
            _pauseSoundToggleButton.UpdateSelf();
        }
        else if (entity == _optionMusicToggleButton)
        {
            Audio.TurnMusic(!Audio.IsTurnUpMusic);

            _optionMusicToggleText._Text = Locale.GetString(Audio.IsTurnUpMusic ? (int)ModeNameIndex.On : (int)ModeNameIndex.Off);
            _optionMusicToggleText.UpdateSelf();

            _pauseMusicToggleButton._SpriteIndex = Audio.IsTurnUpMusic ? 2 : 3;
            _pauseMusicToggleButton.UpdateSelf();
        }
        else if (entity == _adjustingInputSensitivityButton)
        {
            // Cycles 0 → 1 → 2 → 0, shown as normal, slow and quick.
            _inputSensitivity++;
            if (_inputSensitivity > 2)
            {
                _inputSensitivity = 0;
            }
            UpdateInputSensitivity();
        }
        else if (entity == _sampleChangeUpButton)
        {
            // Up steps the palette back, wrapping 0 to 7; the down button does the reverse. Bricks
            // are recoloured at once, so the menu demo shows the new palette.
            _selectPaletteIndex--;
            if (_selectPaletteIndex < 0)
            {
                _selectPaletteIndex = 7;
            }
            UpdateSamplesColour();
            UpdateBricksColour();

            // Shown one-based, so palette 0 reads as 1.
            _sampleIndexText._Text = String.Format("<i>{0}</i>", _selectPaletteIndex + 1);
            _sampleIndexText.UpdateSelf();
        }
        else if (entity == _sampleChangeDownButton)
        {
            _selectPaletteIndex++;
            if (_selectPaletteIndex > 7)
            {
                _selectPaletteIndex = 0;
            }
            UpdateSamplesColour();
            UpdateBricksColour();

            _sampleIndexText._Text = String.Format("<i>{0}</i>", _selectPaletteIndex + 1);
            _sampleIndexText.UpdateSelf();
        }
        else if (entity == _creditMenuBackButton)
        {
            StopCoroutine("TweenMoveMainMenuUIVertical");
            StartCoroutine("TweenMoveMainMenuUIVertical", 0);

            Audio.ChangeMusic((int)MusicIndex.Default, false);
        }
        else if (entity == _composerButton)
        {
            OpenURL("http://composer.example/");
        }
        else if (entity == _homepageButton)
        {
            OpenURL("http://studio.example/");
        }
        else if (entity == _flipDuckButton)
        {
            OpenFlipDuckURL();
        }
        else if (entity == _castleDuckButton)
        {
            OpenCastleDuckURL();
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            // On Android, any other button is passed to the popup so its own buttons can respond.
            Popup.GetControl(entity);
        }
    }

    /// <summary>
    /// Sets up a mode. It picks the indicator layout and direction, loads that mode's stored high
    /// score, labels the ready screen and resizes the stack if needed. It then either shows the
    /// direction's guide once or goes straight to the ready state.
    /// </summary>
    private void StartGame(GameMode mode)
    {
        // Hardcore is the only mode that raises this to 6.
        int numberOfSetBricks = 5;
        _gameMode = mode;
        switch (_gameMode)
        {
            case GameMode.OneWay:
                _gameType = GameType.OneWay;
                _gameDirection = GameDirection.Normal;

                _highScore = CryptoPlayerPrefs.GetInt("nbcbio_one_way_mode_high_score", 0);

                _modeText._Text = Locale.GetString((int)StringIndex.OneWayMode);
                _modeImage._SpriteIndex = 0;
                break;
            case GameMode.TwoWay:
                _gameType = GameType.TwoWay;
                _gameDirection = GameDirection.Normal;

                _highScore = CryptoPlayerPrefs.GetInt("nbcbio_two_way_mode_high_score", 0);

                _modeText._Text = Locale.GetString((int)StringIndex.TwoWayMode);
                _modeImage._SpriteIndex = 1;
                break;
            case GameMode.ReverseOneWay:
                _gameType = GameType.OneWay;
                _gameDirection = GameDirection.Reverse;

                _highScore = CryptoPlayerPrefs.GetInt("nbcbio_reverse_one_way_mode_high_score", 0);

                _modeText._Text = Locale.GetString((int)StringIndex.ReverseOneWayMode);
                _modeImage._SpriteIndex = 2;
                break;
            case GameMode.ReverseTwoWay:
                _gameType = GameType.TwoWay;
                _gameDirection = GameDirection.Reverse;

                _highScore = CryptoPlayerPrefs.GetInt("nbcbio_reverse_two_way_mode_high_score", 0);

                _modeText._Text = Locale.GetString((int)StringIndex.ReverseTwoWayMode);
                _modeImage._SpriteIndex = 3;
                break;
            case GameMode.BlackAndWhite:
                _gameType = GameType.TwoWay;
                _gameDirection = GameDirection.Normal;

                _highScore = CryptoPlayerPrefs.GetInt("nbcbio_black_and_white_mode_high_score", 0);

                _modeText._Text = Locale.GetString((int)StringIndex.BlackAndWhiteMode);
                _modeImage._SpriteIndex = 4;
                break;
            case GameMode.Hardcore:
                _gameType = GameType.OneWay;
                _gameDirection = GameDirection.Normal;

                _highScore = CryptoPlayerPrefs.GetInt("nbcbio_hardcore_mode_high_score", 0);

                _modeText._Text = Locale.GetString((int)StringIndex.HardcoreMode);
                _modeImage._SpriteIndex = 5;
                numberOfSetBricks = 6;
                break;
        }

        // Rebuilding is skipped when the count already matches, so switching between five-brick
        // modes keeps the current bricks.
        if (_numberOfBricks != numberOfSetBricks)
        {
            ChangeNumberOfBricks(numberOfSetBricks);
        }

        _modeImage.UpdateFamily();

        _pauseHighScoreText._Text = String.Format("{0} <i><size=50>{1}</size></i>", Locale.GetString((int)StringIndex.HighScoreFriend), _highScore);
        _pauseHighScoreText.UpdateSelf();

        _readyHighScoreText._Text = String.Format("{0} <i>{1}</i>", Locale.GetString((int)StringIndex.HighScore), _highScore);
        _readyHighScoreText.UpdateSelf();

        // Each direction has its own seen flag; black-and-white and Hardcore use the normal
        // direction and share its flag. The flag is written before the guide shows, so the guide
        // appears only once.
        bool isFirstTime = false;
        switch (_gameDirection)
        {
            case GameDirection.Normal:
                if (CryptoPlayerPrefs.GetInt("nbcbio_is_seen_normal_how_to_play", 0) == 0)
                {
                    isFirstTime = true;
                    CryptoPlayerPrefs.SetInt("nbcbio_is_seen_normal_how_to_play", 1);
                }
                break;
            case GameDirection.Reverse:
                if (CryptoPlayerPrefs.GetInt("nbcbio_is_seen_reverse_how_to_play", 0) == 0)
                {
                    isFirstTime = true;
                    CryptoPlayerPrefs.SetInt("nbcbio_is_seen_reverse_how_to_play", 1);
                }
                break;
        }
        // On first play the guide slides in, and the round waits until its back button is tapped
        // (see ControlMenu).
        if (isFirstTime)
        {
            SetHowToPlay(_gameMode);

            StopCoroutine("TweenMoveMainMenuUIHorizontal");
            StartCoroutine("TweenMoveMainMenuUIHorizontal", 2);
        }
        else
        {
            TogglePlayUIButton(true);
            ReadyGame();

            StopCoroutine("TweenMoveMainMenuUIVertical");
            StartCoroutine("TweenMoveMainMenuUIVertical", 1);
        }
    }

    /// <summary>
    /// Stores the sensitivity and turns it into a flick threshold: on a 1080-pixel-wide screen,
    /// slow needs 108 pixels, quick 54 and normal any length. Any stored value other than 1 or 2 is
    /// treated as normal.
    /// </summary>
    private void UpdateInputSensitivity()
    {
        CryptoPlayerPrefs.SetInt("nbcbio_input_sensitivity", _inputSensitivity);
        switch (_inputSensitivity)
    {
        case 1:
            _minimalSlidingDistance = Screen.width * 0.1f;
            _adjustingInputSensitivityText._Text = Locale.GetString((int)ModeNameIndex.Slow);
            break;
        case 2:
            _minimalSlidingDistance = Screen.width * 0.05f;
            _adjustingInputSensitivityText._Text = Locale.GetString((int)ModeNameIndex.Quick);
            break;
        default:
            _minimalSlidingDistance = 0;
            _adjustingInputSensitivityText._Text = Locale.GetString((int)ModeNameIndex.Normal);
            break;
    }
        _adjustingInputSensitivityText.UpdateSelf();
    }

    /// <summary>
    /// Picks a store link for iPhone or Android and a web link on any other platform;
    /// OpenCastleDuckURL works the same way.
    /// </summary>
    private void OpenFlipDuckURL()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                OpenURL("https://apps.example/ios/flip-duck/");
                break;
            case RuntimePlatform.Android:
                OpenURL("https://apps.example/android/flip-duck/");
                break;
            default:
                OpenURL("http://studio.example/flip-duck/");
                break;
        }
    }

    private void OpenCastleDuckURL()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                OpenURL("https://apps.example/ios/castle-duck/");
                break;
            case RuntimePlatform.Android:
                OpenURL("https://apps.example/android/castle-duck/");
                break;
            default:
                OpenURL("http://studio.example/castle-duck/");
                break;
        }
    }

    /// <summary>
    /// Any exception from opening the link is caught and logged, so the game keeps running.
    /// </summary>
    private void OpenURL(string url)
    {
        try
        {
            Application.OpenURL(url);
        }
        catch
        {   
            UnityEngine.Debug.Log("failed open the url");
        }
    }

    /// <summary>
    /// Sets the guide arrows and text for a direction: normal modes turn the upper arrow to 180
    /// degrees, and reverse modes swap the two angles and the text. Modes not listed keep whatever
    /// the guide showed before.
    /// </summary>
    private void SetHowToPlay(GameMode mode)
    {
        switch (mode)
        {
            case GameMode.OneWay:
            case GameMode.TwoWay:
                _howToPlayArrowImage._Angles.z = 180;
                _howToPlayArrowImage2._Angles.z = 0;
                _howToPlayDescriptionText._Text = Locale.GetString((int)StringIndex.HowToPlay0);
                _howToPlayDescriptionText2._Text = Locale.GetString((int)StringIndex.HowToPlay0);
                break;
            case GameMode.ReverseOneWay:
            case GameMode.ReverseTwoWay:
                _howToPlayArrowImage._Angles.z = 0;
                _howToPlayArrowImage2._Angles.z = 180;
                _howToPlayDescriptionText._Text = Locale.GetString((int)StringIndex.HowToPlay1);
                _howToPlayDescriptionText2._Text = Locale.GetString((int)StringIndex.HowToPlay1);
                break;
        }

        _howToPlayArrowImage.UpdateSelf();
        _howToPlayArrowImage2.UpdateSelf();
        _howToPlayDescriptionText.UpdateSelf();
        _howToPlayDescriptionText2.UpdateSelf();
    }
    #endregion



    #region Ready Game
    /// <summary>
    /// Puts the game into the ready state shared by a new game, a retry and leaving the guide. It
    /// clears the board, picks the palette, fades in the ready panel, restores the resume label,
    /// music pitch and background, and starts the mode's track. Play itself begins in ControlReady.
    /// </summary>
    private void ReadyGame()
    {
        Variable._GameState = GameState.Ready;
        // Terminator updates are switched off for the round; ReturnToMenu switches them back on.
        Terminator._IsUpdate = false;

        // Moves the shared frame bottom two screen heights down; ControlReady restores the real
        // value once the state is Play.
        Variable._BrickFrameBottom = UIVariable._DefaultScreenHeight * -2;

        // Both indicators start inactive; ControlReady shows them when play starts.
        _leftIndicatorTimer = -1;
        _rightIndicatorTimer = -1;
        _previousMusicPitch = 1;

        // Black-and-white mode uses palette 8, outside the 0–7 range the options can pick; every
        // other mode uses the player's palette.
        switch (_gameMode)
        {
            case GameMode.BlackAndWhite:
                Variable._CurrentPalette = Constant.COLOUR_PALETTES[8];
                break;
            default:
                Variable._CurrentPalette = _colourModeGamePalette;
                break;
        }

        ResetGameEntities();

        // The fade-in starts after a 0.75-second delay; TweenFadeReadyUI reads the delay and the
        // fade direction from the parameter.
        StopCoroutine("TweenFadeReadyUI");
        StartCoroutine("TweenFadeReadyUI", new TweenParametre(0.75f, true));

        // EndGame dims the resume text; this fades it back to full.
        StopCoroutine("TweenFadeInResumeText");
        StartCoroutine("TweenFadeInResumeText");

        // Undoes any pitch raised during the last round's final seconds.
        StopCoroutine("TweenRestoreMusicPitch");
        StartCoroutine("TweenRestoreMusicPitch");

        StopCoroutine("TweenChangeBackgroundColour");
        StartCoroutine("TweenChangeBackgroundColour");

        switch (_gameMode)
        {
            case GameMode.OneWay:
            case GameMode.TwoWay:
                Audio.ChangeMusic((int)MusicIndex.Normal);
                break;
            case GameMode.ReverseOneWay:
            case GameMode.ReverseTwoWay:
                Audio.ChangeMusic((int)MusicIndex.Reverse);
                break;
            case GameMode.BlackAndWhite:
            case GameMode.Hardcore:
                Audio.ChangeMusic((int)MusicIndex.Senior);
                break;
        }
    }

    /// <summary>
    /// Turns hit-testing on or off for the banner, the pause button and every brick image, so
    /// bricks cannot be grabbed while the pause or menu panel is up.
    /// </summary>
    private void TogglePlayUIButton(bool toggle)
    {
        _localAdvertBanner._IsButton = toggle;
        _localAdvertBanner.UpdateSelf();

        _pauseButton._IsButton = toggle;
        _pauseButton.UpdateSelf();

        for (Brick brick = Brick.BeginBrick; brick; brick = brick._LowerBrick)
        {
            brick.BrickImage._IsButton = toggle;
            brick.BrickImage.UpdateSelf();
        }
    }

    /// <summary>
    /// Shows the leaderboard, signing in first if needed. With no network (Utility.Ping fails) it
    /// returns with _isLocalGame left true. The stored best is reported before the board opens so
    /// the board includes it.
    /// </summary>
    private void ShowLeaderboard()
    {
        // Treated as offline until one of the sign-in checks below succeeds.
        _isLocalGame = true;
        if (!Utility.Ping())
            return;

        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                // Android shows the general leaderboard screen; iPhone opens the board for the
                // current mode.
                if (UnityEngine.Social.localUser.authenticated)
                {
                    _isLocalGame = false;
                    ReportScore();

                    UnityEngine.Social.ShowLeaderboardUI();
                }
                else
                {
                    // Sign-in is asynchronous: the board opens from the callback only on success,
                    // and a failure leaves the player marked offline.
                    UnityEngine.Social.localUser.Authenticate((bool isAuthenticated) =>
                        {
                            if (isAuthenticated)
                            {
                                _isLocalGame = false;
                                ReportScore();

                                UnityEngine.Social.ShowLeaderboardUI();
                            }
                        });
                }
                break;
            case RuntimePlatform.IPhonePlayer:
                // Any mode not listed, OneWay included, maps to the one-way board.
                string leaderboardID = null;
                switch (_gameMode)
                {
                    case GameMode.TwoWay:
                        leaderboardID = "YOUR_LEADERBOARD_ID_TWO_WAY_MODE";
                        break;
                    case GameMode.ReverseOneWay:
                        leaderboardID = "YOUR_LEADERBOARD_ID_REVERSE_ONE_WAY_MODE";
                        break;
                    case GameMode.ReverseTwoWay:
                        leaderboardID = "YOUR_LEADERBOARD_ID_REVERSE_TWO_WAY_MODE";
                        break;
                    case GameMode.BlackAndWhite:
                        leaderboardID = "YOUR_LEADERBOARD_ID_BLACK_AND_WHITE_MODE";
                        break;
                    case GameMode.Hardcore:
                        leaderboardID = "YOUR_LEADERBOARD_ID_HARDCORE_MODE";
                        break;
                    default:
                        leaderboardID = "YOUR_LEADERBOARD_ID_ONE_WAY_MODE";
                        break;
                }
                if (UnityEngine.Social.localUser.authenticated)
                {
                    _isLocalGame = false;
                    ReportScore();

#pragma warning disable 0618 // Type System.Obsolete
                    GameCenterPlatform.ShowLeaderboardUI(leaderboardID, TimeScope.AllTime);
#pragma warning restore 0618 // Type System.Obsolete
                }
                else
                {
                    UnityEngine.Social.localUser.Authenticate((bool isAuthenticated) =>
                        {
                            if (isAuthenticated)
                            {
                                _isLocalGame = false;
                                ReportScore();

#pragma warning disable 0618 // Type System.Obsolete
                                GameCenterPlatform.ShowLeaderboardUI(leaderboardID, TimeScope.AllTime);
#pragma warning restore 0618 // Type System.Obsolete
                            }
                        });
                }
                break;
        }
    }

    /// <summary>
    /// Same sign-in flow as ShowLeaderboard, for the achievements screen on iPhone and Android;
    /// other platforms only get the offline flag set.
    /// </summary>
    private void ShowAchievements()
    {
        _isLocalGame = true;
        if (!Utility.Ping())
            return;
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
                if (UnityEngine.Social.localUser.authenticated)
                {
                    _isLocalGame = false;
                    UnityEngine.Social.ShowAchievementsUI();
                }
                else
                {
                    UnityEngine.Social.localUser.Authenticate((bool isAuthenticated) =>
                        {
                            if (isAuthenticated)
                            {
                                _isLocalGame = false;
                                UnityEngine.Social.ShowAchievementsUI();
                            }
                        });
                }
                break;
        }
    }

    /// <summary>
    /// Runs on each correct swipe. It is skipped for offline players and checks the sign-in again
    /// before reporting, leaving _isLocalGame true if the player is signed out and sign-in fails.
    /// </summary>
    private void CheckAchievements()
    {
        if (_isLocalGame)
            return;

        _isLocalGame = true;
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
                if (UnityEngine.Social.localUser.authenticated)
                {
                    _isLocalGame = false;
                    ReportAchievement();
                }
                else
                {
                    UnityEngine.Social.localUser.Authenticate((bool isAuthenticated) =>
                        {
                            if (isAuthenticated)
                            {
                                _isLocalGame = false;
                                ReportAchievement();
                            }
                        });
                }
                break;
        }
    }

    /// <summary>
    /// Reports the stored best score, not the current round's score, to the current mode's board; a
    /// best below 1 is not sent.
    /// </summary>
    private void ReportScore()
    {
        if (_isLocalGame)
            return;

        if (_highScore < 1)
            return;

        switch (_gameMode)
        {
            case GameMode.OneWay:
                UnityEngine.Social.ReportScore(_highScore, "YOUR_LEADERBOARD_ID_ONE_WAY_MODE", (bool r) => { return; });
                break;
            case GameMode.TwoWay:
                UnityEngine.Social.ReportScore(_highScore, "YOUR_LEADERBOARD_ID_TWO_WAY_MODE", (bool r) => { return; });
                break;
            case GameMode.ReverseOneWay:
                UnityEngine.Social.ReportScore(_highScore, "YOUR_LEADERBOARD_ID_REVERSE_ONE_WAY_MODE", (bool r) => { return; });
                break;
            case GameMode.ReverseTwoWay:
                UnityEngine.Social.ReportScore(_highScore, "YOUR_LEADERBOARD_ID_REVERSE_TWO_WAY_MODE", (bool r) => { return; });
                break;
            case GameMode.BlackAndWhite:
                UnityEngine.Social.ReportScore(_highScore, "YOUR_LEADERBOARD_ID_BLACK_AND_WHITE_MODE", (bool r) => { return; });
                break;
            case GameMode.Hardcore:
                UnityEngine.Social.ReportScore(_highScore, "YOUR_LEADERBOARD_ID_HARDCORE_MODE", (bool r) => { return; });
                break;
        }
    }

    /// <summary>
    /// Grants at most one score achievement and one combo achievement per call, because each loop
    /// stops at the first unearned entry whose threshold is reached. This runs on every correct
    /// swipe, so any other thresholds already passed are granted on the following swipes.
    /// </summary>
    private void ReportAchievement()
    {
        for (uint i = 0; i < Constant.ACHIEVEMENTS_INFO_POINTS.Length; i++)
        {
            if (Constant.ACHIEVEMENTS_INFO_POINTS[i].IsGet != 0)
                continue;

            if (_score >= Constant.ACHIEVEMENTS_INFO_POINTS[i].Value)
            {
                // The earned flag is set in memory and stored, so Start restores it and the
                // achievement is not sent again.
                Constant.ACHIEVEMENTS_INFO_POINTS[i].IsGet = 1;
                CryptoPlayerPrefs.SetInt(Constant.ACHIEVEMENTS_INFO_POINTS[i].PrefKey, 1);
                UnityEngine.Social.ReportProgress(Constant.ACHIEVEMENTS_INFO_POINTS[i].ID, 100, (bool r) => { return; });
                break;
            }
        }
        for (uint i = 0; i < Constant.ACHIEVEMENTS_INFO_COMBO.Length; i++)
        {
            if (Constant.ACHIEVEMENTS_INFO_COMBO[i].IsGet != 0)
                continue;

            if (_combo >= Constant.ACHIEVEMENTS_INFO_COMBO[i].Value)
            {
                Constant.ACHIEVEMENTS_INFO_COMBO[i].IsGet = 1;
                CryptoPlayerPrefs.SetInt(Constant.ACHIEVEMENTS_INFO_COMBO[i].PrefKey, 1);
                UnityEngine.Social.ReportProgress(Constant.ACHIEVEMENTS_INFO_COMBO[i].ID, 100, (bool r) => { return; });
                break;
            }
        }
    }


    #region Private Methods
    /// <summary>
    /// Returns the board to idle: every brick released, no brick held, dashes in time and score,
    /// both indicator targets off screen, and the low-time red tint stopped.
    /// </summary>
    private void ResetGameEntities()
    {
        for (Brick brick = Brick.BeginBrick; brick; brick = brick._LowerBrick)
        {
            brick.Release();
        }

        _selectBrick = null;
        _touchPoint.SizeDown();

        _timeText._Text = "----";
        _timeText._Colour = UIVariable._DefaultTextColour;
        _timeText.UpdateSelf();

        _scoreText._Text = "----";
        _scoreText.UpdateSelf();

        // The left indicator hides at minus its width and the right at plus its width, the same
        // end points UpdatePlay eases toward.
        _leftIndicatorPosition = -(_leftIndicatorImage._Size.x);
        _rightIndicatorPosition = _rightIndicatorImage._Size.x;

        StopCoroutine("TweenColouringTime");
    }

    /// <summary>
    /// Applies the selected palette: stores the choice, makes it the palette for colour modes,
    /// hides all ten swatches and shows one per palette colour. A palette with more than ten
    /// colours would overrun the swatch array.
    /// </summary>
    private void UpdateSamplesColour()
    {
        Variable._CurrentPalette = Constant.COLOUR_PALETTES[_selectPaletteIndex];
        CryptoPlayerPrefs.SetInt("nbcbio_select_palette_index", _selectPaletteIndex);
        _colourModeGamePalette = Variable._CurrentPalette;

        for (uint i = 0; i < 10; i++)
        {
            _colourSampleImages[i].SetActive(false);
        }
        for (uint i = 0; i < Variable._CurrentPalette.Length; i++)
        {
            _colourSampleImages[i].SetActive(true);
            _colourSampleImages[i]._Colour = Variable._CurrentPalette[i];
            _colourSampleImages[i].UpdateSelf();
        }
    }

    /// <summary>
    /// Recolours each brick from its existing index, so a new palette takes effect without changing
    /// which index each brick holds.
    /// </summary>
    private void UpdateBricksColour()
    {
        for (Brick brick = Brick.BeginBrick; brick; brick = brick._LowerBrick)
        {
            brick.SetColour(brick._UsingColourIndex);
        }
    }
    #endregion
    #endregion


    #region Control Ready
    /// <summary>
    /// Waits for a tap or Escape, then starts the round: it resets time, combo, score and
    /// difficulty, restores the brick frame, deals fresh colours and shows the first indicators.
    /// </summary>
    private void ControlReady()
    {
        if (Controller.GetKeyDown(KeyCode.Escape) || Controller.GetTouchDown(0))
        {
            // The state must be Play before UpdateBrickSetBottom below, which ignores the Ready
            // state.
            Variable._GameState = GameState.Play;
            Variable._IsPause = false;

            _time = 60;
            _combo = 0;
            _score = 0;
            _displayScore = 0;

            _difficult = 1;

            _scoreText._Text = "0";
            _scoreText.UpdateSelf();
            // Hardcore has no clock, so its time text keeps the dashes.
            if (_gameMode != GameMode.Hardcore)
            {
                _timeText._Text = _time.ToString();
                _timeText.UpdateSelf();
            }

            UpdateBrickSetBottom();
            // The bag is refilled before dealing, so dealt bricks get distinct colours as long as
            // the palette has enough.
            ResetUnpickedColours();

            for (Brick brick = Brick.BeginBrick; brick; brick = brick._LowerBrick)
            {
                brick.SetColour(PopColourIndex());
            }

            // One-way shows a single indicator on a random side; two-way shows both.
            switch (_gameType)
            {
                case GameType.OneWay:
                    ResetIndicator(UnityEngine.Random.Range(0, 2) == 0);
                    break;
                case GameType.TwoWay:
                    ResetIndicator(true);
                    ResetIndicator(false);
                    break;
            }

            StopCoroutine("TweenFadeReadyUI");
            StartCoroutine("TweenFadeReadyUI", new TweenParametre(0, false));

            Audio.PlayEffect((int)EffectSoundIndex.Down);
        }
    }

    /// <summary>
    /// Rebuilds the bag with every palette index and zeroes their use counts; only the first
    /// palette-length slots of _numberOfColourUse are touched.
    /// </summary>
    private void ResetUnpickedColours()
    {
        _unpickedColours = new List<int>(Variable._CurrentPalette.Length);

        for (int i = 0; i < Variable._CurrentPalette.Length; i++)
        {
            _unpickedColours.Add(i);
            _numberOfColourUse[i] = 0;
        }
    }
    #endregion


    #region Control Play
    /// <summary>
    /// Handles input during play: button clicks, pausing by Escape, by the pause button or by the
    /// banner, and then grabbing, dragging and releasing a brick according to the touch state.
    /// </summary>
    private void ControlPlay()
    {
        Controller.GetTouchControl(0);
        UIManager.CheckButtonTouch(0);
        // Pause-button presses click at full volume; other buttons, including the brick images,
        // use the up sound at half the effect volume.
        if (Controller.GetTouchState(0) == ControllerState.Down)
        {
            UIEntity downedEntity = UIManager.GetDownedButton(0);
            if (null != downedEntity)
            {
                if (downedEntity == _pauseButton)
                    Audio.PlayEffect((int)EffectSoundIndex.Down);
                else
                    Audio.PlayEffect((int)EffectSoundIndex.Up, MiscVariable._EffectMasterVolume * 0.5f);
            }
        }

        // Escape pauses at once and disables play buttons, so no brick can be grabbed behind the
        // pause panel.
        if (Controller.GetKeyDown(KeyCode.Escape))
        {
            Pause();
            TogglePlayUIButton(false);
            return;
        }

        if (UIManager.CheckButtonDownUp(0))
        {
            UIEntity entity = UIManager.GetUppedButton(0);
            if (entity == _pauseButton)
            {
                Pause();
                TogglePlayUIButton(false);
                return;
            }
            else if (entity == _localAdvertBanner)
            {
                Pause();
                TogglePlayUIButton(false);
                // The banner shows one of two sprites; sprite 1 opens the castle link and any
                // other sprite opens the flip link.
                switch (_localAdvertBanner._SpriteIndex)
                {
                    case 1:
                        OpenCastleDuckURL();
                        break;
                    default:
                        OpenFlipDuckURL();
                        break;
                }
                return;
            }
        }

        switch (Controller.GetTouchState(0))
        {
            case ControllerState.Down:
                for (Brick brick = Brick.BeginBrick; brick; brick = brick._LowerBrick)
                {
                    // Only a brick whose image is the pressed button and which is not already
                    // sliding can be grabbed; the loop stops after the first one, so a press takes
                    // at most one brick.
                    if (brick._State == BrickState.Slide || UIManager.GetDownedButton(0) != brick.BrickImage)
                    {
                        continue;
                    }
                    else
                    {
                        _selectBrick = brick;
                        brick.Hold();

                        // All three slide points start at the touch x: begin anchors the drag,
                        // while previous and current track the last step's motion for flick
                        // detection.
                        brick._SlideCurrentPoint = Controller.GetTouchPoint(0).x;
                        brick._SlidePreviousPoint = brick._SlideCurrentPoint;
                        brick._SlideBeginPoint = brick._SlideCurrentPoint;

                        _touchPoint.SizeUp();
                        _touchPoint.SetPosition(Controller.GetTouchPoint(0));

                        break;
                    }
                }
                break;

            case ControllerState.Move:
                // Drag updates apply only while a brick is held; otherwise the move is ignored.
                if (!_selectBrick || _selectBrick._State != BrickState.Hold)
                    break;

                Vector2 touchPosition = Controller.GetTouchPoint(0);

                _selectBrick._SlidePreviousPoint = _selectBrick._SlideCurrentPoint;
                _selectBrick._SlideCurrentPoint = touchPosition.x;

                // The brick offset is the drag distance in pixels divided by the UI scale, so the
                // brick follows the finger in UI units.
                _selectBrick._Position.x = _selectBrick._SlideCurrentPoint - _selectBrick._SlideBeginPoint;
                _selectBrick._Position.x /= UIVariable._ScreenHeightRelativeScale;

                _touchPoint.SetPosition(touchPosition);

                // A touch that leaves the screen is resolved at once as a release at that point.
                if (touchPosition.x < 0 || touchPosition.y < 0 || touchPosition.x > Screen.width || touchPosition.y > Screen.height)
                {
                    CheckBrick();

                    _touchPoint.SizeDown();
                }
                break;

            case ControllerState.Up:
                _touchPoint.SizeDown();

                if (!_selectBrick || _selectBrick._State != BrickState.Hold)
                    break;

                CheckBrick();
                break;

            // A touch lost while holding (state None) is also resolved, so a held brick is not
            // left stuck.
            case ControllerState.None:
                if (!_selectBrick || _selectBrick._State != BrickState.Hold)
                    break;

                CheckBrick();

                _touchPoint.SizeDown();
                break;
        }
    }

    /// <summary>
    /// Switches to Pause, writes the current score on the pause panel and slides the panel up.
    /// EndGame also uses it to show the final score.
    /// </summary>
    private void Pause()
    {
        Variable._GameState = GameState.Pause;

        _pauseScoreText._Text = String.Format("<i>{0}</i>", _score.ToString());
        _pauseScoreText.UpdateSelf();

        StopCoroutine("TweenMovePauseUIVertical");
        StartCoroutine("TweenMovePauseUIVertical", 0);
    }

    /// <summary>
    /// Decides what a release does. A drag longer than _defaultSlidingDistance slides the brick in
    /// the drag direction. Otherwise, a last-step flick over 7.5 pixels slides it in the flick
    /// direction, provided the drag beat _minimalSlidingDistance. Anything else puts the brick
    /// back.
    /// </summary>
    private void CheckBrick()
    {
        // Example on a 1080-pixel-wide screen (threshold 270): a 300-pixel drag left gives -300
        // and slides left. A 100-pixel drag with a 20-pixel last step slides at normal sensitivity
        // but is put back at slow, whose minimum is 108.
        float slideDistance = _selectBrick._SlideCurrentPoint - _selectBrick._SlideBeginPoint;

        // Motion since the previous step's point, that is the release speed; its sign gives the
        // flick direction.
        float releaseSlideDistance = Controller.GetTouchPoint(0).x - _selectBrick._SlidePreviousPoint;

        float checkSlideDistance = Mathf.Abs(slideDistance);
        if (checkSlideDistance > _defaultSlidingDistance)
        {
            CheckColourMatch(_selectBrick, slideDistance < 0);
        }
        else if (Mathf.Abs(releaseSlideDistance) > 7.5f)
        {
            if (checkSlideDistance > _minimalSlidingDistance)
            {
                CheckColourMatch(_selectBrick, releaseSlideDistance < 0);
            }
            else
            {
                _selectBrick.Release();
            }
        }
        else
        {
            _selectBrick.Release();
        }
        // Cleared in every branch, so the next press starts fresh.
        _selectBrick = null;
    }

    /// <summary>
    /// Scores a swipe of the brick toward isLeft: a match adds combo and score, and a mismatch
    /// costs a demerit. Either way the brick slides off with a new colour and the indicators are
    /// renewed.
    /// </summary>
    private void CheckColourMatch(Brick brick, bool isLeft)
    {
        // Keeps the physical direction for the slide and the popups; isLeft below becomes the
        // scoring side.
        bool slideIsLeft = isLeft;

        bool matchLeft = brick._UsingColourIndex == _leftIndicatorColourIndex;
        bool matchRight = brick._UsingColourIndex == _rightIndicatorColourIndex;

        // In reverse modes a swipe left scores against the right indicator, and a swipe right
        // against the left one.
        isLeft = (_gameDirection == GameDirection.Reverse) ? !isLeft : isLeft;
        // Black-and-white clears the other side's match, so a brick that also fits the opposite
        // indicator does not renew it below.
        if (_gameMode == GameMode.BlackAndWhite)
        {
            if (isLeft)
                matchRight = false;
            else
                matchLeft = false;
        }

        // Only the indicator on the scoring side decides the outcome; every other case falls to
        // the demerit branch.
        if (isLeft && matchLeft || !isLeft && matchRight)
        {
            #region Combo
            // Each match is worth 5 points before bonuses.
            _combo++;
            _score += 5;

            _comboText._Text = String.Format("<i>{0}{1}</i>", _combo, Locale.GetString((int)StringIndex.Combo));
            _comboText._Position.y = brick._Position.y - Variable._BrickHeight * 0.5f;
            
            // The combo label animates only from the second match in a row.
            if (_combo > 1)
            {
                StopCoroutine("TweenShowComboText");
                StartCoroutine("TweenShowComboText", slideIsLeft);
            }

            // Every third match in a combo adds 2 seconds and combo / 3 points: combo 6 gives +2
            // seconds and +2 points, and combo 9 gives +3 points.
            if (_combo % 3 == 0)
            {
                int bonusScore = _combo / 3;
                _time += 2;
                _score += bonusScore;

                string timeString = String.Format("<i>+{0}{1}<w>+{2}{3}</i>", 2, Locale.GetString((int)StringIndex.Second), bonusScore, Locale.GetString((int)StringIndex.Point));
                StartCoroutine("TweenShowBonusText", new TweenParametre(timeString, _comboText._Position.y, slideIsLeft));

                Audio.PlayEffect((int)EffectSoundIndex.Bonus);
            }
            else
            {
                Audio.PlayEffect((int)EffectSoundIndex.Touch);
            }

            // Difficulty scales with score past 250: at 500 it is 2, so an indicator runs out in
            // 2.5 seconds instead of 5.
            if (_score > 250)
            {
                _difficult = _score / 250.0f;
            }
            #endregion

            // Achievements are checked after every match, while combo and score are current.
            CheckAchievements();
        }
        else if (isLeft && !matchLeft || !isLeft && !matchRight)
        {
            TakeDemerit();
        }

        // The old colour goes back into the bag before the draw, so the new colour can turn out to
        // be the same one.
        PushColourIndex(brick._UsingColourIndex);
        brick.Slide(slideIsLeft, PopColourIndex(), 0);

        // One-way hides both indicators and shows one at random. Two-way renews the swiped side,
        // and also the other side when the brick matched it too.
        switch (_gameType)
        {
            case GameType.OneWay:
                ResetRandomIndicator();
                break;
            case GameType.TwoWay:
                ResetIndicator(isLeft);
                if ((isLeft && matchRight) || (!isLeft && matchLeft))
                    ResetIndicator(!isLeft);
                break;
        }
    }

    /// <summary>
    /// Hides both indicators and shows a fresh one on a random side; one-way play uses it after
    /// each swipe and each timeout.
    /// </summary>
    private void ResetRandomIndicator()
    {
        _leftIndicatorTimer = -1;
        _rightIndicatorTimer = -1;

        _leftIndicatorPosition = -(_leftIndicatorImage._Size.x);
        _rightIndicatorPosition = _rightIndicatorImage._Size.x;

        ResetIndicator(UnityEngine.Random.Range(0, 2) == 0);
    }

    /// <summary>
    /// Releases one use of a colour; once no brick uses it, the count is clamped at 0 and the index
    /// goes back into the bag.
    /// </summary>
    private void PushColourIndex(int index)
    {
        _numberOfColourUse[index]--;

        if (_numberOfColourUse[index] > 0)
            return;

        _numberOfColourUse[index] = 0;
        _unpickedColours.Add(index);
    }

    /// <summary>
    /// Draws a colour for a brick: a random index taken out of the bag, or a random palette index
    /// when the bag is empty, as happens with more bricks than colours. Either way its use count
    /// grows by one.
    /// </summary>
    private int PopColourIndex()
    {
        int unpickedColoursIndex = -1;
        int index = -1;

        if (_unpickedColours.Count != 0)
        {
            unpickedColoursIndex = UnityEngine.Random.Range(0, _unpickedColours.Count);
            index = _unpickedColours[unpickedColoursIndex];

            _unpickedColours.Remove(index);
        }
        else
        {
            index = UnityEngine.Random.Range(0, Variable._CurrentPalette.Length);
        }

        _numberOfColourUse[index]++;

        return index;
    }

    /// <summary>
    /// Gives an indicator a colour that some brick currently shows. It retries up to ten times to
    /// avoid both its previous colour and the other indicator's colour, and after ten misses the
    /// last draw stands. It also restarts that indicator's timer.
    /// </summary>
    private void ResetIndicator(bool isLeft)
    {
        int previousIndex = -1;
        if (isLeft)
        {
            previousIndex = _leftIndicatorColourIndex;

            for (uint i = 0; i < 10; i++)
            {
                _leftIndicatorColourIndex = GetBrickUsingColourIndex();
                if (previousIndex != _leftIndicatorColourIndex && _leftIndicatorColourIndex != _rightIndicatorColourIndex)
                    break;
            }

            _leftIndicatorImage._Colour = Variable._CurrentPalette[_leftIndicatorColourIndex];
            _leftIndicatorTimer = 0;

            // Very light colours (grayscale above 0.925) get a grey arrow so the arrow stays
            // visible; others get a white one.
            if(_leftIndicatorImage._Colour.grayscale > 0.925f)
            {
                _leftDirectionImage._Colour = Color.grey;
            }
            else
            {
                _leftDirectionImage._Colour = Color.white;
            }
            _leftDirectionImage.UpdateSelf();
        }
        else
        {
            previousIndex = _rightIndicatorColourIndex;

            for (uint i = 0; i < 10; i++)
            {
                _rightIndicatorColourIndex = GetBrickUsingColourIndex();
                if (previousIndex != _rightIndicatorColourIndex && _leftIndicatorColourIndex != _rightIndicatorColourIndex)
                    break;
            }

            _rightIndicatorImage._Colour = Variable._CurrentPalette[_rightIndicatorColourIndex];
            _rightIndicatorTimer = 0;

            if (_rightIndicatorImage._Colour.grayscale > 0.925f)
            {
                _rightDirectionImage._Colour = Color.grey;
            }
            else
            {
                _rightDirectionImage._Colour = Color.white;
            }
            _rightDirectionImage.UpdateSelf();
        }
    }

    /// <summary>
    /// Returns the colour index of a brick chosen uniformly from the stack by walking down from the
    /// top; the chain must hold _numberOfBricks bricks.
    /// </summary>
    private int GetBrickUsingColourIndex()
    {
        Brick brick = Brick.BeginBrick;
        int brickIndex = UnityEngine.Random.Range(0, _numberOfBricks);
        for (uint i = 0; i < brickIndex; i++)
        {
            brick = brick._LowerBrick;
        }
        return brick._UsingColourIndex;
    }
    #endregion



    #region Control Pause
    /// <summary>
    /// Handles the pause panel. Resume and retry fall through to slide the panel away; leaderboard,
    /// achievements, main menu and the toggles return early, so the panel stays up or ReturnToMenu
    /// moves it.
    /// </summary>
    private void ControlPause()
    {
        Controller.GetTouchControl(0);
        UIManager.CheckButtonTouch(0);
        if (Controller.GetTouchState(0) == ControllerState.Down)
        {
            UIEntity downedEntity = UIManager.GetDownedButton(0);
            if (null == downedEntity)
            {
                return;
            }
            else if(downedEntity == _resumeButton && _time < 1)
            {
                // Once time has run out, resume is disabled, so pressing it plays the up sound
                // instead of the normal click.
                Audio.PlayEffect((int)EffectSoundIndex.Up);
            }
            else
            {
                Audio.PlayEffect((int)EffectSoundIndex.Down);
            }

            return;
        }

        // Escape on the pause panel leaves for the main menu.
        if (Controller.GetKeyDown(KeyCode.Escape))
        {
            ReturnToMenu();
            return;
        }

        if (!UIManager.CheckButtonDownUp(0))
            return;

        UIEntity entity = UIManager.GetUppedButton(0);

        // Resume works only while time remains; otherwise the tap ends in the final branch, which
        // does nothing except on Android.
        if (entity == _resumeButton && _time > 0)
        {
            Variable._GameState = GameState.Play;
            TogglePlayUIButton(true);
        }
        else if (entity == _retryButton)
        {
            // Retry returns to the ready state with the same mode and re-enables the play buttons.
            ReadyGame();
            TogglePlayUIButton(true);
        }
        else if (entity == _pauseLeaderBoardButton)
        {
            ShowLeaderboard();
            return;
        }
        else if (entity == _pauseAchievementsButton)
        {
            ShowAchievements();
            return;
        }
        else if (entity == _mainMenuButton)
        {
            ReturnToMenu();
            return;
        }
        else if (entity == _pauseSoundToggleButton)
        {
            Audio.TurnEffect(!Audio.IsTurnUpEffect, false);

            _optionSoundToggleText._Text = Locale.GetString(Audio.IsTurnUpEffect ? (int)ModeNameIndex.Up : (int)ModeNameIndex.Silent);
            _optionSoundToggleText.UpdateSelf();

            _pauseSoundToggleButton._SpriteIndex = Audio.IsTurnUpEffect ? 0 : 1;
            _pauseSoundToggleButton.UpdateSelf();

            return;
        }
        else if (entity == _pauseMusicToggleButton)
        {
            Audio.TurnMusic(!Audio.IsTurnUpMusic);

            _optionMusicToggleText._Text = Locale.GetString(Audio.IsTurnUpMusic ? (int)ModeNameIndex.On : (int)ModeNameIndex.Off);
            _optionMusicToggleText.UpdateSelf();

            _pauseMusicToggleButton._SpriteIndex = Audio.IsTurnUpMusic ? 2 : 3;
            _pauseMusicToggleButton.UpdateSelf();

            return;
        }
        else
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                Popup.GetControl(entity);
            }
            return;
        }
        
        // Reached only after resume or retry; slides the pause panel down and hides the new-record
        // label.
        StopCoroutine("TweenMovePauseUIVertical");
        StartCoroutine("TweenMovePauseUIVertical", 1);

        if (_newHighScoreText.Active)
        {
            _newHighScoreText.SetActive(false);
        }
    }

    /// <summary>
    /// Leaves a game for the main menu. The state is set to Menu first so UpdateBrickSetBottom
    /// applies. It then recomputes the layout, resets the board and disables the play buttons, and
    /// brings the menu back while the pause panel slides away.
    /// </summary>
    private void ReturnToMenu()
    {
        Variable._GameState = GameState.Menu;

        UpdateStaicVariable();
        UpdateBrickSetBottom();
        ResetGameEntities();
        TogglePlayUIButton(false);

        StopCoroutine("TweenFadeSelectMenuUI");
        StartCoroutine("TweenFadeSelectMenuUI", 0);

        StopCoroutine("TweenMoveMainMenuUIVertical");
        StartCoroutine("TweenMoveMainMenuUIVertical", 0);

        StopCoroutine("TweenMovePauseUIVertical");
        StartCoroutine("TweenMovePauseUIVertical", 1);

        Terminator._IsUpdate = true;
        Audio.ChangeMusic((int)MusicIndex.Default);
    }
    #endregion



    #region Update
    /// <summary>
    /// Time-driven logic runs here. Time.deltaTime read inside FixedUpdate returns the fixed step,
    /// so timers advance by fixed amounts. Indicator easing runs in every state.
    /// </summary>
    private void FixedUpdate()
    {
        switch (Variable._GameState)
        {
            case GameState.Menu:
                UpdateMenu();
                break;
            case GameState.Play:
                UpdatePlay();
                break;
        }

        UpdateIndicatorPosition();
    }

    /// <summary>
    /// Menu demo: after each random interval, one idle brick slides a random way with a new colour
    /// from the bag.
    /// </summary>
    private void UpdateMenu()
    {
        _autoPlaytimer += Time.deltaTime;
        if (_autoPlaytimer < _autoPlayInterval)
            return;

        // Subtracting keeps the overshoot, so one late step does not delay the next.
        _autoPlaytimer -= _autoPlayInterval;
        _autoPlayInterval = UnityEngine.Random.Range(0.5f, 1.5f);

        // Draws 0 to _numberOfBricks; the walk starts at 1, so both 0 and 1 pick the top brick,
        // and _numberOfBricks picks the last one.
        int brickIndex = UnityEngine.Random.Range(0, _numberOfBricks + 1);
        Brick brick = Brick.BeginBrick;

        for (uint i = 1; i < brickIndex; i++)
            brick = brick._LowerBrick;

        // Bricks already in motion are left alone, and that step is skipped.
        if (brick._State == BrickState.None)
        {
            PushColourIndex(brick._UsingColourIndex);

            brick.Hold();
            brick.Slide(UnityEngine.Random.Range(0, 2) == 0, PopColourIndex(), 0.2f);
        }
    }

    /// <summary>
    /// Per-step play logic: the clock (not in Hardcore), the score counter animation and the two
    /// indicator countdowns.
    /// </summary>
    private void UpdatePlay()
    {
        if (_gameMode != GameMode.Hardcore)
        {
            _tickTock += Time.deltaTime;
            if (_tickTock > 1)
            {
                _tickTock -= 1;
                _time--;

                // Running out of time ends the game at once; returning stops the rest of this
                // update from acting on the finished round.
                if (_time < 1)
                {
                    EndGame();
                    return;
                }
                else if (_time < 15)
                {
                    StopCoroutine("TweenColouringTime");
                    StartCoroutine("TweenColouringTime");

                    // Pitch rises linearly as time drops below 15: 14 seconds gives about 1.02,
                    // and 1 second about 1.28.
                    _musicPitch = 1 + ((1 - (_time / 15f)) * 0.3f);
                    // Only higher pitches are applied, so bonus seconds do not drop the pitch
                    // again.
                    if (_musicPitch > _previousMusicPitch)
                    {
                        _previousMusicPitch = _musicPitch;

                        Audio.SetMusicPitch(_musicPitch);
                    }
                }

                _timeText._Text = _time.ToString();
                _timeText.UpdateSelf();
            }
        }

        // The score counts up one point per interval. The interval is 0.75 divided by the
        // remaining gap, floored at 3, so a 12-point gap steps every 0.0625 seconds and a 2-point
        // gap every 0.25. Once the count catches up, the interval returns to 0.25.
        if (_displayScore < _score)
        {
            _scoreDisplayTimer += Time.deltaTime;
            if (_scoreDisplayTimer > _scoreDisplayInterval)
            {
                _scoreDisplayTimer -= _scoreDisplayInterval;
                _displayScore++;

                if (_displayScore < _score)
                {
                    float scoreSpeed = _score - _displayScore;
                    if (scoreSpeed < 3)
                        scoreSpeed = 3;

                    _scoreDisplayInterval = 0.75f / scoreSpeed;
                }
                else
                {
                    _scoreDisplayInterval = 0.25f;
                }

                _scoreText._Text = _displayScore.ToString();
                _scoreText.UpdateSelf();
            }
        }

        // For an active indicator (timer above -0.1), the timer runs faster with difficulty, and
        // the indicator eases from fully shown at 0 to hidden at 5.
        if (_leftIndicatorTimer > -0.1f)
        {
            _leftIndicatorTimer += Time.deltaTime * _difficult;

            _leftIndicatorPosition = Mathf.Lerp(0, -(_leftIndicatorImage._Size.x), _leftIndicatorTimer / 5);
            if (_leftIndicatorTimer > 5)
            {
                // Subtracting 5 keeps the overshoot, though ResetIndicator then sets the timer to
                // 0.
                _leftIndicatorTimer -= 5;

                TakeDemerit();
                // One-way replaces the indicator on a random side; two-way renews the same side.
                // The right-side block below mirrors this.
                switch (_gameType)
                {
                    case GameType.OneWay:
                        ResetRandomIndicator();
                        break;
                    case GameType.TwoWay:
                        ResetIndicator(true);

                        break;
                }
            }
        }

        if (_rightIndicatorTimer > -0.1f)
        {
            _rightIndicatorTimer += Time.deltaTime * _difficult;

            _rightIndicatorPosition = Mathf.Lerp(0, _rightIndicatorImage._Size.x, _rightIndicatorTimer / 5);
            if (_rightIndicatorTimer > 5)
            {
                _rightIndicatorTimer -= 5;

                TakeDemerit();
                switch (_gameType)
                {
                    case GameType.OneWay:
                        ResetRandomIndicator();
                        break;
                    case GameType.TwoWay:
                        ResetIndicator(false);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Moves each indicator image a fraction of the way to its target each step, so it slides
    /// smoothly instead of jumping.
    /// </summary>
    private void UpdateIndicatorPosition()
    {
        _leftIndicatorImage._Position.x = Mathf.Lerp(_leftIndicatorImage._Position.x, _leftIndicatorPosition, Time.deltaTime * Constant.BRICK_LERP_SPEED.x);
        _rightIndicatorImage._Position.x = Mathf.Lerp(_rightIndicatorImage._Position.x, _rightIndicatorPosition, Time.deltaTime * Constant.BRICK_LERP_SPEED.x);
    }

    /// <summary>
    /// Penalises a wrong swipe or an expired indicator. Hardcore ends the game outright; other
    /// modes lose time and the combo.
    /// </summary>
    private void TakeDemerit()
    {
        if (_gameMode == GameMode.Hardcore)
        {
            _time = 0;
            Wiggler.MakeWiggle(0);
            EndGame();
            return;
        }

        // The penalty grows with the time left, clamped to 1–5 seconds: 40 seconds left costs 40 /
        // 15 + 1 = 3, under 15 seconds costs 1, and 60 or more costs 5.
        int addTime = _time / 15 + 1;
        if (addTime < 1)
            addTime = 1;
        else if (addTime > 5)
            addTime = 5;

        _time -= addTime;

        _combo = 0;

        _timeText._Text = _time.ToString();
        Wiggler.MakeWiggle(0);

        StopCoroutine("TweenImpactTime");
        StartCoroutine("TweenImpactTime");

        // If the penalty used up the clock, the game ends here rather than waiting for UpdatePlay.
        if (_time > 0)
        {
            Audio.PlayEffect((int)EffectSoundIndex.Beat);
        }
        else
        {
           EndGame();
        }
    }

    /// <summary>
    /// Ends a round. It shows the pause panel with the final score, clears the board, saves and
    /// shows a new best for the mode and reports it when the player is signed in. It then dims the
    /// resume label and restores the default music.
    /// </summary>
    private void EndGame()
    {
        Pause();
        ResetGameEntities();

        Variable._BrickFrameBottom = UIVariable._DefaultScreenHeight * -2;

        // Only a strictly higher score replaces the stored best; each mode writes the same key
        // StartGame reads.
        if (_score > _highScore)
        {
            _highScore = _score;
            switch (_gameMode)
            {
                case GameMode.OneWay:
                    CryptoPlayerPrefs.SetInt("nbcbio_one_way_mode_high_score", _highScore);
                    break;
                case GameMode.TwoWay:
                    CryptoPlayerPrefs.SetInt("nbcbio_two_way_mode_high_score", _highScore);
                    break;
                case GameMode.ReverseOneWay:
                    CryptoPlayerPrefs.SetInt("nbcbio_reverse_one_way_mode_high_score", _highScore);
                    break;
                case GameMode.ReverseTwoWay:
                    CryptoPlayerPrefs.SetInt("nbcbio_reverse_two_way_mode_high_score", _highScore);
                    break;
                case GameMode.BlackAndWhite:
                    CryptoPlayerPrefs.SetInt("nbcbio_black_and_white_mode_high_score", _highScore);
                    break;
                case GameMode.Hardcore:
                    CryptoPlayerPrefs.SetInt("nbcbio_hardcore_mode_high_score", _highScore);
                    break;
            }

            _pauseHighScoreText._Text = String.Format("{0} <i><size=50>{1}</size></i>", Locale.GetString((int)StringIndex.HighScoreFriend), _highScore);
            _pauseHighScoreText.UpdateSelf();

            _readyHighScoreText._Text = String.Format("{0} <i>{1}</i>", Locale.GetString((int)StringIndex.HighScore), _highScore);
            _readyHighScoreText.UpdateSelf();

            _newHighScoreText.SetActive(true);

            Audio.PlayEffect((int)EffectSoundIndex.Winner);

            // Reporting needs both the online flag and a current sign-in; offline players are
            // never prompted here.
            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                case RuntimePlatform.Android:
                    if (_isLocalGame)
                        break;

                    if (UnityEngine.Social.localUser.authenticated)
                        ReportScore();
                    break;
            }
        }
        else
        {
            Audio.PlayEffect((int)EffectSoundIndex.Beat);
        }
        // Dimmed because resume is now disabled, since _time is no longer above 0; ReadyGame fades
        // it back.
        _resumeText._Colour.a = 0.125f;
        _resumeText.UpdateSelf();

        Audio.ChangeMusic((int)MusicIndex.Default);
    }
    #endregion



    #region Set Game Properties
    /// <summary>
    /// Computes the layout shared by the whole game: the banner scale for the device, the banner
    /// height in UI units, and the brick height and shadow offset from the space left under the
    /// banner and the 186-unit dashboard. Once the UI exists, it also moves the pins under the
    /// banner.
    /// </summary>
    private void UpdateStaicVariable()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                // Aspect checks compare width over height, so (9, 16) matches a 1080×1920 portrait
                // screen.
                if (CheckAspectRatio(10, 16))
                {
                    _advertViewRatio = (float)Screen.height / 1280;
                }
                else if (CheckAspectRatio(9, 16))
                {
                    // Diagonal size in whole inches from the reported DPI; 10 or more and 7 or
                    // more select the two larger scales.
                    double screenInchesX = (double)Screen.width / DisplayMetricsAndroid.XDPI;
                    double screenInchesY = (double)Screen.height / DisplayMetricsAndroid.YDPI;
                    int screenInches = (int)System.Math.Sqrt(System.Math.Pow(screenInchesX, 2) + System.Math.Pow(screenInchesY, 2));
                    if (screenInches >= 10)
                    {
                        _advertViewRatio = (float)Screen.height / 1366;
                    }
                    else if (screenInches >= 7)
                    {
                        _advertViewRatio = (float)Screen.height / 1024;
                    }
                    else
                    {
                        _advertViewRatio = (float)Screen.width / Constant.ADVERT_BANNER_SIZE.x;
                    }
                }
                else
                {
                    _advertViewRatio = (float)Screen.width / Constant.ADVERT_BANNER_SIZE.x;
                }
                break;
            case RuntimePlatform.IPhonePlayer:
                if (CheckAspectRatio(3, 4))
                {
                    _advertViewRatio = (float)Screen.height / 1024;
                }
                else
                {
                    _advertViewRatio = (float)Screen.width / Constant.ADVERT_BANNER_SIZE.x;
                }
                break;
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.OSXEditor:
                if (Screen.width == 600)
                {
                    _advertViewRatio = (float)Screen.height / 1024;
                }
                else if (Screen.width == 800)
                {
                    _advertViewRatio = (float)Screen.height / 1280;
                }
                else if (CheckAspectRatio(3, 4))
                {
                    _advertViewRatio = (float)Screen.height / 1024;
                }
                else
                {
                    _advertViewRatio = (float)Screen.width / Constant.ADVERT_BANNER_SIZE.x;
                }
                break;
            default:
                _advertViewRatio = 1;
                break;
        }
        // Banner height converted to UI units; the game view and guide sit this far below the top.
        _advertViewHeight = Constant.ADVERT_BANNER_SIZE.y * _advertViewRatio / UIVariable._ScreenHeightRelativeScale;

        // 186 is the dashboard height, the same value CreatePlayUI gives the dashboard image.
        float playViewHeight = _advertViewHeight + 186f;
        float brickBoardHeight = UIVariable._DefaultScreenHeight - playViewHeight;

        // The remaining board is split evenly between the bricks.
        Variable._BrickHeight = brickBoardHeight / _numberOfBricks;
        // Simplifies to 50 / _numberOfBricks: 10 with five bricks and about 8.33 with six.
        Variable._ShadowPosition = Variable._BrickHeight / (brickBoardHeight / 5) * 10f;

        // Start calls this before the UI exists; the early return limits that first call to
        // computing values.
        if (!_howToPlayMenuPin)
            return;

        _howToPlayMenuPin._Position.y = -_advertViewHeight;
        _gameViewPin._Position.y = -_advertViewHeight;
        _localAdvertBanner._Size = Constant.ADVERT_BANNER_SIZE * _advertViewRatio / UIVariable._ScreenHeightRelativeScale;

        _titleImage.UpdateSelf();
        _howToPlayMenuPin.UpdateSelf();
        _gameViewPin.UpdateSelf();
        _localAdvertBanner.UpdateSelf();
    }

    /// <summary>
    /// Places the bottom of the brick frame under the dashboard, at -186 minus one brick height for
    /// each brick after the first. Ready and Pause leave it unchanged.
    /// </summary>
    private void UpdateBrickSetBottom()
    {
        switch (Variable._GameState)
        {
            case GameState.Menu:
            case GameState.Play:
                Variable._BrickFrameBottom = -186f + (_numberOfBricks - 1) * -Variable._BrickHeight;
                break;
        }
    }

    /// <summary>
    /// Compares ratios with a small tolerance, since width / height is rarely exact in floating
    /// point.
    /// </summary>
    private bool CheckAspectRatio(double baseWidth, double baseHeight, double epsilon = 0.0001)
    {
        double currentRatio = (double)Screen.width / (double)Screen.height;
        double compareRatio = baseWidth / baseHeight;
        return System.Math.Abs(currentRatio - compareRatio) < epsilon;
    }

    /// <summary>
    /// Resizes the stack; the layout is recomputed before the bricks are rebuilt so new bricks use
    /// the new height.
    /// </summary>
    private void ChangeNumberOfBricks(int number)
    {
        _numberOfBricks = number;

        UpdateStaicVariable();
        UpdateBrickSetBottom();

        ResetUnpickedColours();

        CreateBricks();

        for (Brick brick = Brick.BeginBrick; brick; brick = brick._LowerBrick)
        {
            brick.SetColour(PopColourIndex());
        }
    }
    #endregion




    #region Initialise
    /// <summary>
    /// Builds the whole game: it loads config, language, audio and saved settings, computes the
    /// layout, and creates every UI screen and the bricks. On phones it then starts social sign-in
    /// and banner requests. Order matters: layout values feed the UI creation, and the bricks
    /// attach to the game view pin made in CreatePlayUI.
    /// </summary>
    void Start()
    {
        Loader.LoadConfig();
        Locale.Initialise(null);
        Audio.Initialise();
        Wiggler.Initialise();
        Audio.ChangeMusic((int)MusicIndex.Default, false);

        UIManager.ScreenSizeChangeCallback = ScreenSizeChangeCallBack;

        // English uses the main font; every other language uses the alternate font with tighter
        // line spacing, set before any text is created.
        switch (Locale.Language)
        {
            case SystemLanguage.English:
                UIVariable._FontPath = UIVariable._MainFontPath;
                break;
            default:
                UIVariable._FontPath = UIVariable._AltFontPath;
                UIVariable._DefaultLineSpacing = 0.7f;
                break;
        }

        Variable._GameState = GameState.Menu;

        _selectPaletteIndex = CryptoPlayerPrefs.GetInt("nbcbio_select_palette_index", 0);
        Variable._CurrentPalette = Constant.COLOUR_PALETTES[_selectPaletteIndex];
        _colourModeGamePalette = Variable._CurrentPalette;

        // A quarter of the screen width, fixed at start; ScreenSizeChangeCallBack does not update
        // it.
        _defaultSlidingDistance = Screen.width * 0.25f;

        _inputSensitivity = CryptoPlayerPrefs.GetInt("nbcbio_input_sensitivity", 0);

        // Enforces a floor of three bricks.
        if (_numberOfBricks < 3)
        {
            _numberOfBricks = 3;
        }
        // Earned flags are loaded into the shared achievement tables, so ReportAchievement skips
        // achievements already reported.
        for (uint i = 0; i < Constant.ACHIEVEMENTS_INFO_POINTS.Length; i++)
        {
            Constant.ACHIEVEMENTS_INFO_POINTS[i].IsGet = CryptoPlayerPrefs.GetInt(Constant.ACHIEVEMENTS_INFO_POINTS[i].PrefKey, 0);
        }
        for (uint i = 0; i < Constant.ACHIEVEMENTS_INFO_COMBO.Length; i++)
        {
            Constant.ACHIEVEMENTS_INFO_COMBO[i].IsGet = CryptoPlayerPrefs.GetInt(Constant.ACHIEVEMENTS_INFO_COMBO[i].PrefKey, 0);
        }

        // The layout must be computed before CreatePlayUI, which sizes the banner and the game
        // view from it.
        UpdateStaicVariable();
        UpdateBrickSetBottom();

        CreateMenuUI();
        CreateReadyUI();
        CreatePlayUI();
        CreatePauseUI();
        // Bricks are made after CreatePlayUI because they attach to _gameViewPin; the swatches and
        // sensitivity label follow because they need the menu UI.
        CreateBricks();
        UpdateSamplesColour();

        UpdateInputSensitivity();

        //Create Terminator
        gameObject.AddComponent<Terminator>();

        Popup.Initialise();
        PopupSetting();

        //Create TouchPoint
        GameObject touchPointObj = new GameObject("touch_point_object");
        _touchPoint = touchPointObj.AddComponent<TouchPoint>();
        _touchPoint.Create();

        // Sign-in and banner requests run only on phones with a network connection; players stay
        // offline (_isLocalGame true) until a callback reports success.
        switch (UnityEngine.Application.platform)
        {
            case RuntimePlatform.Android:
                _isLocalGame = true;
                if(Utility.Ping())
                {
                    // Android activates the Play Games platform before using the Social API, so
                    // the sign-in below goes through it.
                    PlayGamesPlatform.Activate();
                    UnityEngine.Social.localUser.Authenticate((bool isAuthenticated) =>
                        {
                            if (isAuthenticated)
                                _isLocalGame = false;
                        });

                    AdmobPlug.Get().RequestBanner();
                }
                break;
            case RuntimePlatform.IPhonePlayer:
                _isLocalGame = true;
                if (Utility.Ping())
                {
                    UnityEngine.Social.localUser.Authenticate((bool isAuthenticated) =>
                        {
                            if (isAuthenticated)
                                _isLocalGame = false;
                        });

#pragma warning disable 0618 // Type System.Obsolete
                    GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
#pragma warning restore 0618 // Type System.Obsolete

                    AdmobPlug.Get().RequestBanner();
                }
                break;
        }

        // The local banner slides in after five seconds.
        StartCoroutine("TweenShowLocalAdvert");
    }

    /// <summary>
    /// Registered with UIManager for screen size changes; recomputes the layout and repositions
    /// every brick.
    /// </summary>
    private void ScreenSizeChangeCallBack()
    {
        UpdateStaicVariable();
        UpdateBrickSetBottom();

        for (Brick brick = Brick.BeginBrick; brick; brick = brick._LowerBrick)
        {
            brick.ResetPosition(true);
        }
    }

    /// <summary>
    /// Styles the shared popup: white text with a translucent white shadow on a grey board, with
    /// the OK and cancel images hidden.
    /// </summary>
    private void PopupSetting()
    {
        Popup._Text._Size.x = 50f;
        Popup._Text._Colour = Color.white;
        Popup._Text._ShadowColour = new Color(1, 1, 1, 0.5f);
        Popup._Board._Colour = Color.grey;
        Popup._OkImage.SetActive(false);
        Popup._CancleImage.SetActive(false);
        Popup._OkText._Colour = Popup._Text._Colour;
        Popup._CancleText._Colour = Popup._Text._Colour;
        Popup._OkText._ShadowColour = Popup._Text._ShadowColour;
        Popup._CancleText._ShadowColour = Popup._Text._ShadowColour;
    }

    /// <summary>
    /// Builds the menu screens as children of _menuUIPin at fixed offsets: main and select screens
    /// at the centre, options one screen width right, the guide one width left and credits one
    /// height down. The menu tweens move _menuUIPin the opposite way to bring a screen into view.
    /// </summary>
    private void CreateMenuUI()
    {
        #region Common UI
        // Full-screen cover with a loading image; its animation fades it out and then deactivates
        // it.
        UIPin centrePin = UIManager.CreateEntity<UIPin>(null, "centre_pin");
        UIImage coverImage = UIManager.CreateEntity<UIImage>(centrePin, "cover_image");
        coverImage._Position = new Vector3(0, 0, -10.0f);
        coverImage._Size = new Vector3(UIVariable._DefaultScreenWidth, UIVariable._DefaultScreenHeight);
        coverImage._IsUseAlpha = true;
        coverImage._IsScreenBaseSize = true;

        UIAnimation fadeOutAnimation = UIManager.CreateUIAnimation(coverImage, "fade_out");
        fadeOutAnimation.Alpha.AddFrame(0.5f, 1, 0, 0);
        fadeOutAnimation.Alpha.AddFrame(1.5f, 0, 0, 0);
        fadeOutAnimation._WhenDoneType = UI_WHENDONE_TYPE.DeactiveEntity;
        fadeOutAnimation.Play(UI_PLAYBACK_TYPE.Play, 0);

        UIImage loadingImage = UIManager.CreateEntity<UIImage>(coverImage, "loading_image");
        loadingImage._Size = new Vector3(158, 30);
        loadingImage._Position.z = -0.1f;
        loadingImage._Texture = "loading";
        loadingImage._IsUseAlpha = true;

        // Lays out every digit at the text sizes used in play, plus the second and point strings,
        // and then hides the text.
        UIText preLoadingText = UIManager.CreateEntity<UIText>(centrePin, "pre_loading_text");
        preLoadingText._Text = String.Format("<size=70>{0}</size><i><size=30>{0}</size><size=40>+{0}</size><size=50>{0}</size><size=100>{0}</size><size=200>{0}</size></i>", "1234567890");
        preLoadingText._Text = String.Format("{0}<i>{1}{2}</i>", preLoadingText._Text, Locale.GetString((int)StringIndex.Second), Locale.GetString((int)StringIndex.Point));
        preLoadingText.UpdateSelf();
        preLoadingText.SetActive(false);
        #endregion

        _menuUIPin = UIManager.CreateEntity<UIPin>(null, "menu_ui_pin");
        _menuUIPin._Pivot = UI_PIVOT.Top;
        _menuUIPin._Position.z = -1.5f;
        _menuUIPin._IsScreenBasePosition = true;

        #region Board
        UIImage menuBoard = UIManager.CreateEntity<UIImage>(_menuUIPin, "menu_board_image");
        menuBoard._Position.z = 0.2f;
        menuBoard._Size = new Vector2(UIVariable._DefaultScreenWidth * 3, UIVariable._DefaultScreenHeight * 2);
        menuBoard._Texture = "white";
        menuBoard._Colour.a = 0.95f;
        menuBoard._IsUseAlpha = true;
        menuBoard._IsAutoUpdate = false;
        menuBoard._IsScreenBaseSize = true;
        menuBoard._IsScreenBasePosition = true;

        UIImage menuBoardTopImage = UIManager.CopyEntity<UIImage>(menuBoard, "menu_board_top_image");
        menuBoardTopImage._Pivot = UI_PIVOT.Bottom;
        menuBoardTopImage._Texture = "menu_board_top";
        menuBoardTopImage._Size = new Vector2(UIVariable._DefaultScreenWidth * 3, 50);
        #endregion

        #region Main Menu UI
        _mainMenuPin = UIManager.CreateEntity<UIPin>(_menuUIPin, "main_menu_pin");
        _mainMenuPin._Pivot = UI_PIVOT.Centre;

        _titleImage = UIManager.CreateEntity<UIImage>(_mainMenuPin, "title_image");
        _titleImage._Pivot = UI_PIVOT.Centre;
        _titleImage._Position = new Vector3(0, UIVariable._DefaultScreenHeight * 0.325f);
        _titleImage._Size = new Vector2(623, 142);
        _titleImage._Texture = "title";
        _titleImage._IsUseAlpha = true;
        _titleImage._IsAutoUpdate = false;
        #endregion

        #region Main Menu Buttons
        // The start button is the template; the other main buttons are copies stacked 100 units
        // apart.
        _gameStartButton = UIManager.CreateEntity<UIBoard>(_mainMenuPin, "game_start_button");
        _gameStartButton._Pivot = UI_PIVOT.Right;
        _gameStartButton._Size = new Vector2(UIVariable._DefaultScreenWidth * 0.65f, 90);
        _gameStartButton._Position = new Vector3(UIVariable._DefaultScreenWidth * 0.5f, 50);
        _gameStartButton._IsButton = true;
        _gameStartButton._IsAutoUpdate = false;

        _optionsButton = UIManager.CopyEntity<UIBoard>(_gameStartButton, "options_button");
        _optionsButton._Position.y = _gameStartButton._Position.y - 100;

        _menuLeaderBoardButton = UIManager.CopyEntity<UIBoard>(_gameStartButton, "menu_leader_board_button");
        _menuLeaderBoardButton._Position.y = _optionsButton._Position.y - 100;

        _menuAchievementsButton = UIManager.CopyEntity<UIBoard>(_gameStartButton, "menu_achievements_button");
        _menuAchievementsButton._Position.y = _menuLeaderBoardButton._Position.y - 100;

        _howToPlayButton = UIManager.CopyEntity<UIBoard>(_gameStartButton, "how_to_play_button");
        _howToPlayButton._Position.y = _menuAchievementsButton._Position.y - 100;

        _creditsButton = UIManager.CopyEntity<UIBoard>(_gameStartButton, "credits_button");
        _creditsButton._Position.y = _howToPlayButton._Position.y - 100;


        UIShadowText startText = UIManager.CreateEntity<UIShadowText>(_gameStartButton, "game_start_text");
        startText._Position.x = UIVariable._DefaultScreenWidth * 0.275f;
        startText._Pivot = UI_PIVOT.Right;
        startText._Size.x = 48;
        startText._Text = Locale.GetString((int)StringIndex.GameStart);

        UIShadowText optionsText = UIManager.CopyEntity<UIShadowText>(startText, "options_text");
        optionsText._Text = Locale.GetString((int)StringIndex.Options);
        optionsText.SetParent(_optionsButton);

        UIShadowText menuLeaderBoardText = UIManager.CopyEntity<UIShadowText>(startText, "leader_board_text");
        menuLeaderBoardText._Text = Locale.GetString((int)StringIndex.LeaderBoard);
        menuLeaderBoardText.SetParent(_menuLeaderBoardButton);

        UIShadowText menuAchievementsoText = UIManager.CopyEntity<UIShadowText>(startText, "achievements_text");
        menuAchievementsoText._Text = Locale.GetString((int)StringIndex.Achievements);
        menuAchievementsoText.SetParent(_menuAchievementsButton);

        UIShadowText howToPlayText = UIManager.CopyEntity<UIShadowText>(startText, "how_to_play_text");
        howToPlayText._Text = Locale.GetString((int)StringIndex.HowToPlay);
        howToPlayText.SetParent(_howToPlayButton);

        UIShadowText creditsText = UIManager.CopyEntity<UIShadowText>(startText, "credits_text");
        creditsText._Text = Locale.GetString((int)StringIndex.Credits);
        creditsText.SetParent(_creditsButton);
        #endregion

        #region Under Left Text
        UIPin bottomLeftPin = UIManager.CreateEntity<UIPin>(_mainMenuPin, "bottom_left_pin");
        bottomLeftPin._Pivot = UI_PIVOT.BottomLeft;

        UIShadowText version = UIManager.CreateEntity<UIShadowText>(bottomLeftPin, "version_text");
        version._Position = new Vector3(20, 20);
        version._Size.x = 20;
        version._Text = "<i>1.1.1</i>";
        #endregion

        #region Select Mode UI
        // The select screen is a copy of the main screen's pin; it starts transparent and inactive
        // until TweenFadeSelectMenuUI swaps the two.
        _selectMenuPin = UIManager.CopyEntity<UIPin>(_mainMenuPin, "select_mode_ui_pin");
        _selectMenuPin._Colour.a = 0;
        _selectMenuPin.SetActive(false);

        _selectMenuBackButton = UIManager.CreateEntity<UIBoard>(_selectMenuPin, "select_menu_back_button");
        _selectMenuBackButton._Pivot = UI_PIVOT.Right;
        _selectMenuBackButton._Size = new Vector2(UIVariable._DefaultScreenWidth * 0.5f, 90);
        _selectMenuBackButton._Position = new Vector3(UIVariable._DefaultScreenWidth * 0.5f, UIVariable._DefaultScreenHeight * 0.25f);
        _selectMenuBackButton._IsButton = true;
        _selectMenuBackButton._IsAutoUpdate = false;

        // Mode buttons copy the back button's style; the one-way button lines up with the start
        // button, and each later one sits 100 units lower.
        _oneWayModeButton = UIManager.CopyEntity<UIBoard>(_selectMenuBackButton, "one_way_mode_button");
        _oneWayModeButton._Position.y = _gameStartButton._Position.y;
        _oneWayModeButton._Size.x = UIVariable._DefaultScreenWidth * 0.65f;

        _twoWayModeButton = UIManager.CopyEntity<UIBoard>(_oneWayModeButton, "two_way_mode_button");
        _twoWayModeButton._Position.y = _oneWayModeButton._Position.y - 100;

        _reverseOneWayModeButton = UIManager.CopyEntity<UIBoard>(_selectMenuBackButton, "reverse_one_way_mode_button");
        _reverseOneWayModeButton._Position.y = _twoWayModeButton._Position.y - 100;
        _reverseOneWayModeButton._Size.x = UIVariable._DefaultScreenWidth * 0.85f;

        _reverseTwoWayModeButton = UIManager.CopyEntity<UIBoard>(_reverseOneWayModeButton, "reverse_two_way_mode_button");
        _reverseTwoWayModeButton._Position.y = _reverseOneWayModeButton._Position.y - 100;

        _blackAndWhiteModeButton = UIManager.CopyEntity<UIBoard>(_reverseOneWayModeButton, "black_and_white_mode_button");
        _blackAndWhiteModeButton._Position.y = _reverseTwoWayModeButton._Position.y - 100;

        _hardcoreModeButton = UIManager.CopyEntity<UIBoard>(_reverseOneWayModeButton, "hardcore_mode_button");
        _hardcoreModeButton._Position.y = _blackAndWhiteModeButton._Position.y - 100;

        UIShadowText selectMenuBackText = UIManager.CreateEntity<UIShadowText>(_selectMenuBackButton, "select_menu_back_text");
        selectMenuBackText._Pivot = UI_PIVOT.Right;
        selectMenuBackText._Position.x = UIVariable._DefaultScreenWidth * 0.2f;
        selectMenuBackText._Size.x = 48;
        selectMenuBackText._Text = Locale.GetString((int)StringIndex.Back);

        UIShadowText oneWayModeText = UIManager.CopyEntity<UIShadowText>(selectMenuBackText, "one_way_mode_text");
        oneWayModeText._Position.x = UIVariable._DefaultScreenWidth * 0.275f;
        oneWayModeText._Text = Locale.GetString((int)StringIndex.OneWay);
        oneWayModeText.SetParent(_oneWayModeButton);

        UIShadowText twoWayModeText = UIManager.CopyEntity<UIShadowText>(oneWayModeText, "two_way_mode_text");
        twoWayModeText._Text = Locale.GetString((int)StringIndex.TwoWay);
        twoWayModeText.SetParent(_twoWayModeButton);

        UIShadowText reverseModeText = UIManager.CopyEntity<UIShadowText>(selectMenuBackText, "reverse_one_way_mode_text");
        reverseModeText._Position.x = UIVariable._DefaultScreenWidth * 0.375f;
        reverseModeText._Text = Locale.GetString((int)StringIndex.ReverseOneWay);
        reverseModeText.SetParent(_reverseOneWayModeButton);

        UIShadowText reverseTwoWayModeText = UIManager.CopyEntity<UIShadowText>(reverseModeText, "reverse_two_way_mode_text");
        reverseTwoWayModeText._Text = Locale.GetString((int)StringIndex.ReverseTwoWay);
        reverseTwoWayModeText.SetParent(_reverseTwoWayModeButton);

        UIShadowText blackAndWhiteModeText = UIManager.CopyEntity<UIShadowText>(reverseModeText, "black_and_white_mode_text");
        blackAndWhiteModeText._Text = Locale.GetString((int)StringIndex.BlackAndWhite);
        blackAndWhiteModeText.SetParent(_blackAndWhiteModeButton);

        UIShadowText hardcoreModeText = UIManager.CopyEntity<UIShadowText>(reverseModeText, "hardcore_mode_text");
        hardcoreModeText._Text = Locale.GetString((int)StringIndex.Hardcore);
        hardcoreModeText.SetParent(_hardcoreModeButton);
        #endregion

        #region How To Play UI
        // The guide sits one screen width left and below the banner; UpdateStaicVariable keeps its
        // y in step with the banner height.
        _howToPlayMenuPin = UIManager.CopyEntity<UIPin>(_mainMenuPin, "how_to_play_menu_pin");
        _howToPlayMenuPin._Pivot = UI_PIVOT.Top;
        _howToPlayMenuPin._Position = new Vector3(-(UIVariable._DefaultScreenWidth), -_advertViewHeight);
        _howToPlayMenuPin._IsScreenBasePosition = true;

        _howToPlayBackButton = UIManager.CreateEntity<UIImage>(_howToPlayMenuPin, "how_to_play_button");
        _howToPlayBackButton._Pivot = UI_PIVOT.Top;
        _howToPlayBackButton._Position.z = 0.1f;
        _howToPlayBackButton._Texture = "how_to_play";
        _howToPlayBackButton._Size = new Vector2(640, 1036);
        _howToPlayBackButton._IsButton = true;
        _howToPlayBackButton._IsAutoUpdate = false;

        _howToPlayArrowImage2 = UIManager.CreateEntity<UIImage>(_howToPlayMenuPin, "how_to_play_lower_arrow_image");
        _howToPlayArrowImage2._Texture = "arrow";
        _howToPlayArrowImage2._Position = new Vector3(-90, -925);
        _howToPlayArrowImage2._Size = new Vector2(108, 53);
        _howToPlayArrowImage2._IsUseAlpha = true;
        _howToPlayArrowImage2._IsAutoUpdate = false;

        // The upper arrow copies the lower one and starts turned 180 degrees, the normal-direction
        // layout.
        _howToPlayArrowImage = UIManager.CopyEntity<UIImage>(_howToPlayArrowImage2, "how_to_play_upper_arrow_image");
        _howToPlayArrowImage._Position = new Vector3(90, -245);
        _howToPlayArrowImage._Angles.z = 180;

        UIShadowText howToPlayTimeTitleText = UIManager.CreateEntity<UIShadowText>(_howToPlayMenuPin, "time_title_text");
        howToPlayTimeTitleText._Pivot = UI_PIVOT.TopLeft;
        howToPlayTimeTitleText._Position = new Vector3(-90, -10);
        howToPlayTimeTitleText._Text = Locale.GetString((int)StringIndex.Time);
        howToPlayTimeTitleText._Size.x = 20;
        howToPlayTimeTitleText._Colour = Color.black;
        UIShadowText howToPlayScoreTitleText = UIManager.CopyEntity<UIShadowText>(howToPlayTimeTitleText, "score_title_text");
        howToPlayScoreTitleText._Pivot = UI_PIVOT.BottomRight;
        howToPlayScoreTitleText._Position = new Vector3(90, howToPlayTimeTitleText._Position.y - 165);
        howToPlayScoreTitleText._Text = Locale.GetString((int)StringIndex.Score);

        // Two description texts that SetHowToPlay fills together: one left-aligned near the lower
        // arrow, the other right-aligned near the upper arrow.
        _howToPlayDescriptionText = UIManager.CreateEntity<UIShadowText>(_howToPlayMenuPin, "how_to_play_description_text");
        _howToPlayDescriptionText._Pivot = UI_PIVOT.Left;
        _howToPlayDescriptionText._Size.x = 30;
        _howToPlayDescriptionText._Colour = Color.white;
        _howToPlayDescriptionText._Text = Locale.GetString((int)StringIndex.HowToPlay0);
        _howToPlayDescriptionText._Position = new Vector3(-300, -810);
        _howToPlayDescriptionText2 = UIManager.CopyEntity<UIShadowText>(_howToPlayDescriptionText, "how_to_play_description_text");
        _howToPlayDescriptionText2._Pivot = UI_PIVOT.Right;
        _howToPlayDescriptionText2._Alignment = TextAlignment.Right;
        _howToPlayDescriptionText2._Text = Locale.GetString((int)StringIndex.HowToPlay1);
        _howToPlayDescriptionText2._Position = new Vector3(300, -410);
        #endregion

        #region Option Menu UI
        // The options screen sits one width right of the main screen.
        UIPin optionMenuPin = UIManager.CopyEntity<UIPin>(_mainMenuPin, "option_menu_pin");
        optionMenuPin._Position.x += UIVariable._DefaultScreenWidth;
        optionMenuPin._IsScreenBasePosition = true;

        _optionMenuBackButton = UIManager.CreateEntity<UIBoard>(optionMenuPin, "option_back_button");
        _optionMenuBackButton._Pivot = UI_PIVOT.Right;
        _optionMenuBackButton._Size = new Vector2(UIVariable._DefaultScreenWidth * 0.5f, 90);
        _optionMenuBackButton._Position = new Vector3(_optionMenuBackButton._Size.x, UIVariable._DefaultScreenHeight * 0.25f);
        _optionMenuBackButton._IsButton = true;
        _optionMenuBackButton._IsAutoUpdate = false;

        _optionSoundToggleButton = UIManager.CopyEntity<UIBoard>(_optionMenuBackButton, "option_sound_toggle_button");
        _optionSoundToggleButton._Position.y = 50;

        _optionMusicToggleButton = UIManager.CopyEntity<UIBoard>(_optionMenuBackButton, "option_music_toggle_button");
        _optionMusicToggleButton._Position.y = _optionSoundToggleButton._Position.y - 100;

        _adjustingInputSensitivityButton = UIManager.CopyEntity<UIBoard>(_optionMenuBackButton, "adjusting_input_sensitivity_button");
        _adjustingInputSensitivityButton._Position.y = _optionMusicToggleButton._Position.y - 100;

        _sampleChangeUpButton = UIManager.CopyEntity<UIBoard>(_optionMenuBackButton, "sample_change_up_button");
        _sampleChangeUpButton._Position.y = _adjustingInputSensitivityButton._Position.y - 200;
        _sampleChangeUpButton._Size.x = UIVariable._DefaultScreenWidth * 0.75f;

        _sampleChangeDownButton = UIManager.CopyEntity<UIBoard>(_sampleChangeUpButton, "sample_change_down_button");
        _sampleChangeDownButton._Position.y = _sampleChangeUpButton._Position.y - 100;

        UIShadowText optionMenuBackText = UIManager.CreateEntity<UIShadowText>(_optionMenuBackButton, "option_menu_back_text");
        optionMenuBackText._Pivot = UI_PIVOT.Right;
        optionMenuBackText._Position.x = UIVariable._DefaultScreenWidth * 0.2f;
        optionMenuBackText._Size.x = 50;
        optionMenuBackText._Text = Locale.GetString((int)StringIndex.Back);

        // Each option label is laid out once with all its possible strings joined, and then given
        // the current one.
        _optionSoundToggleText = UIManager.CopyEntity<UIShadowText>(optionMenuBackText, "option_sound_toogle_text");
        _optionSoundToggleText.SetParent(_optionSoundToggleButton);
        _optionSoundToggleText._Text = string.Format("{0}{1}", Locale.GetString((int)ModeNameIndex.Up), Locale.GetString((int)ModeNameIndex.Silent));
        _optionSoundToggleText.UpdateSelf();
        _optionSoundToggleText._Text = Locale.GetString(Audio.IsTurnUpEffect ? (int)ModeNameIndex.Up : (int)ModeNameIndex.Silent);

        _optionMusicToggleText = UIManager.CopyEntity<UIShadowText>(optionMenuBackText, "option_music_toggle_text");
        _optionMusicToggleText.SetParent(_optionMusicToggleButton);
        _optionMusicToggleText._Text = string.Format("{0}{1}", Locale.GetString((int)ModeNameIndex.On), Locale.GetString((int)ModeNameIndex.Off));
        _optionMusicToggleText.UpdateSelf();
        _optionMusicToggleText._Text = Locale.GetString(Audio.IsTurnUpMusic ? (int)ModeNameIndex.On : (int)ModeNameIndex.Off);

        _adjustingInputSensitivityText = UIManager.CopyEntity<UIShadowText>(optionMenuBackText, "adjusting_input_sensitivity_text");
        _adjustingInputSensitivityText.SetParent(_adjustingInputSensitivityButton);
        _adjustingInputSensitivityText._Text = String.Format("{0}{1}{2}", Locale.GetString((int)ModeNameIndex.Slow), Locale.GetString((int)ModeNameIndex.Quick), Locale.GetString((int)ModeNameIndex.Normal));
        _adjustingInputSensitivityText.UpdateSelf();

        UIShadowText colorBlindSupportText = UIManager.CopyEntity<UIShadowText>(optionMenuBackText, "colour_blind_support_text");
        colorBlindSupportText.SetParent(optionMenuPin);
        colorBlindSupportText._Position.x = _optionMenuBackButton._Position.x - UIVariable._DefaultScreenWidth * 0.05f;
        colorBlindSupportText._Position.y = _adjustingInputSensitivityButton._Position.y - 100;
        colorBlindSupportText._Text = Locale.GetString((int)StringIndex.ColourBlindSupport);


        UIImage sampleChangeImage = UIManager.CreateEntity<UIImage>(optionMenuPin, "sample_change_image");
        sampleChangeImage._Position = new Vector3(-110, colorBlindSupportText._Position.y - 150);
        sampleChangeImage._Size = new Vector3(34, 115);
        sampleChangeImage._Texture = "up_down";
        sampleChangeImage._IsUseAlpha = true;
        sampleChangeImage._IsAutoUpdate = false;

        _sampleIndexText = UIManager.CreateEntity<UIShadowText>(sampleChangeImage, "sample_change_text");
        _sampleIndexText._Position.x = -5;
        _sampleIndexText._Size.x = 50;
        _sampleIndexText._Text = String.Format("<i>{0}</i>", _selectPaletteIndex + 1);


        // Swatches 0–4 line the up-button row and 5–9 the down-button row, 70 units apart starting
        // from -84; swatch 7 sits at x = 56 in the lower row.
        for (uint i = 0; i < 10; i++)
        {
            _colourSampleImages[i] = UIManager.CreateEntity<UIImage>(optionMenuPin, String.Format("colour_sample_image_{0}", i));
            _colourSampleImages[i]._Pivot = UI_PIVOT.Left;
            _colourSampleImages[i]._Texture = "colour_sample";
            _colourSampleImages[i]._Size = new Vector2(92, 100);
            _colourSampleImages[i]._IsUseAlpha = true;
            _colourSampleImages[i]._IsAutoUpdate = false;
            if (i < 5)
            {
                _colourSampleImages[i]._Position.x = -84 + (70f * i);
                _colourSampleImages[i]._Position.y = _sampleChangeUpButton._Position.y;
            }
            else
            {
                _colourSampleImages[i]._Position.x = -84 + (70f * (i - 5));
                _colourSampleImages[i]._Position.y = _sampleChangeDownButton._Position.y;
            }
        }
        #endregion

        #region Credit Menu UI
        // The credits screen sits one screen height below the main screen.
        UIPin creditMenuPin = UIManager.CopyEntity<UIPin>(_mainMenuPin, "credit_menu_pin");
        creditMenuPin._Position.y -= UIVariable._DefaultScreenHeight;
        creditMenuPin._IsScreenBasePosition = true;

        _creditMenuBackButton = UIManager.CreateEntity<UIBoard>(creditMenuPin, "credit_menu_back_button");
        _creditMenuBackButton._Pivot = UI_PIVOT.Right;
        _creditMenuBackButton._Size = new Vector2(UIVariable._DefaultScreenWidth * 0.5f, 90);
        _creditMenuBackButton._Position = new Vector3(UIVariable._DefaultScreenWidth * 0.5f, UIVariable._DefaultScreenHeight * 0.25f);
        _creditMenuBackButton._IsButton = true;
        _creditMenuBackButton._IsAutoUpdate = false;

        _composerButton = UIManager.CopyEntity<UIBoard>(_creditMenuBackButton, "composer_button");
        _composerButton._Position.y = -30;

        _homepageButton = UIManager.CopyEntity<UIBoard>(_creditMenuBackButton, "homepage_button");
        _homepageButton._Position.y = -220;
        _homepageButton._Size.x = UIVariable._DefaultScreenWidth * 0.7f;

        // The two image buttons open the flip and castle links from ControlMenu.
        _flipDuckButton = UIManager.CreateEntity<UIImage>(creditMenuPin, "flip_duck_button");
        _flipDuckButton._Position.y = -370;
        _flipDuckButton._Size = new Vector2(586, 100);
        _flipDuckButton._Texture = "flip_duck";
        _flipDuckButton._IsButton = true;
        _flipDuckButton._IsUseAlpha = true;
        _flipDuckButton._IsAutoUpdate = false;

        _castleDuckButton = UIManager.CopyEntity<UIImage>(_flipDuckButton, "castle_duck_button");
        _castleDuckButton._Position.y = _flipDuckButton._Position.y - 100;
        _castleDuckButton._Texture = "castle_duck";

        UIShadowText creditMenuBackText = UIManager.CreateEntity<UIShadowText>(_creditMenuBackButton, "credit_menu_back_text");
        creditMenuBackText._Pivot = UI_PIVOT.Right;
        creditMenuBackText._Position.x = UIVariable._DefaultScreenWidth * 0.2f;
        creditMenuBackText._Size.x = 50;
        creditMenuBackText._Text = Locale.GetString((int)StringIndex.Back);

        UIShadowText creditsListText = UIManager.CopyEntity<UIShadowText>(creditMenuBackText, "credits_list_text");
        creditsListText._Pivot = UI_PIVOT.TopRight;
        creditsListText._Position.y = -125;
        creditsListText._Text = Locale.GetString((int)StringIndex.CreditText);
        creditsListText._Alignment = TextAlignment.Right;
        #endregion
    }

    /// <summary>
    /// Builds the ready panel, hidden and transparent until ReadyGame fades it in: title image, tap
    /// prompt, mode icon and name, and the mode's high score.
    /// </summary>
    private void CreateReadyUI()
    {
        _readyUIPin = UIManager.CreateEntity<UIPin>(null, "ready_ui_pin");
        _readyUIPin._Pivot = UI_PIVOT.Centre;
        _readyUIPin._Position.z = -0.5f;
        _readyUIPin._Colour.a = 0;
        _readyUIPin.SetActive(false);

        UIImage readyImage = UIManager.CreateEntity<UIImage>(_readyUIPin, "ready_image");
        readyImage._Position.y = 190;
        readyImage._Size = new Vector2(420, 117);
        readyImage._Texture = "ready";
        readyImage._IsUseAlpha = true;
        readyImage._IsAutoUpdate = false;

        UIShadowText tapToStartText = UIManager.CreateEntity<UIShadowText>(readyImage, "tap_to_start_text");
        tapToStartText._Position.y = -60;
        tapToStartText._Size.x = 25;
        tapToStartText._Text = Locale.GetString((int)StringIndex.TapToStart);

        // The mode sprite sheet is 2×3, matching the six sprite indices StartGame assigns.
        _modeImage = UIManager.CreateEntity<UISprite>(readyImage, "mode_image");
        _modeImage._Texture = "mode";
        _modeImage._Position.y = -165;
        _modeImage._SpriteSize = new Vector2(2, 3);
        _modeImage._Size = new Vector2(50, 50);
        _modeImage._IsUseAlpha = true;
        _modeImage._IsAutoUpdate = false;

        _modeText = UIManager.CreateEntity<UIShadowText>(readyImage, "mode_text");
        // Laid out once with the mode names joined; StartGame sets the real name.
        _modeText._Text = String.Format("{0}{1}{2}{3}", Locale.GetString((int)StringIndex.OneWayMode), Locale.GetString((int)StringIndex.TwoWayMode), Locale.GetString((int)StringIndex.ReverseOneWayMode), Locale.GetString((int)StringIndex.ReverseTwoWayMode));
        _modeText._Position.y = -210;
        _modeText._Size.x = 30;

        _readyHighScoreText = UIManager.CreateEntity<UIShadowText>(readyImage, "ready_high_score_text");
        _readyHighScoreText._Position.y = -250;
        _readyHighScoreText._Size.x = 30;
        _readyHighScoreText._Text = Locale.GetString((int)StringIndex.HighScore);
    }

    /// <summary>
    /// Builds the play screen: the banner area at the top, a 186-unit dashboard under it with time,
    /// score and a full-width pause button, the two side indicators, and the combo and bonus
    /// labels.
    /// </summary>
    private void CreatePlayUI()
    {
        UIPin playUIPin = UIManager.CreateEntity<UIPin>(null, "play_ui_pin");
        playUIPin._Pivot = UI_PIVOT.Top;

        UIPin gameBottomLeftPin = UIManager.CreateEntity<UIPin>(playUIPin, "game_bottom_left_pin");
        gameBottomLeftPin._Pivot = UI_PIVOT.BottomLeft;

        // The game view sits under the banner; bricks and most play labels attach to it.
        _gameViewPin = UIManager.CreateEntity<UIPin>(playUIPin, "game_view_pin");
        _gameViewPin._Position = new Vector3(0, -_advertViewHeight);

        UIPin gameTopLeftPin = UIManager.CreateEntity<UIPin>(_gameViewPin, "game_top_left_pin");
        UIPin gameTopRightPin = UIManager.CreateEntity<UIPin>(_gameViewPin, "game_top_right_pin");
        gameTopLeftPin._Pivot = UI_PIVOT.TopLeft;
        gameTopRightPin._Pivot = UI_PIVOT.TopRight;
        
        #region DashBoard
        UIImage advertBannerBackImage = UIManager.CreateEntity<UIImage>(_gameViewPin, "advert_banner_back_image");
        advertBannerBackImage._Position.z = 0.2f;
        advertBannerBackImage._Pivot = UI_PIVOT.Bottom;
        advertBannerBackImage._Size = new Vector2(UIVariable._DefaultScreenWidth * 2, UIVariable._DefaultScreenHeight * 0.25f);
        advertBannerBackImage._Colour = UIVariable._DefaultUICameraBackgroundColour;
        advertBannerBackImage._IsAutoUpdate = false;
        advertBannerBackImage._IsScreenBaseSize = true;

        // The banner starts one banner height above its resting position; TweenShowLocalAdvert
        // slides it down to 0.
        _localAdvertBanner = UIManager.CopyEntity<UISprite>(advertBannerBackImage, "local_advert_banner");
        _localAdvertBanner._Size = Constant.ADVERT_BANNER_SIZE * _advertViewRatio / UIVariable._ScreenHeightRelativeScale;
        _localAdvertBanner._Position = new Vector3(0, _localAdvertBanner._Size.y, 0.1f);
        _localAdvertBanner._Texture = "local_advert";
        _localAdvertBanner._SpriteSize = new Vector2(1, 2);
        _localAdvertBanner._Colour = Color.white;
        _localAdvertBanner._IsUseAlpha = true;
        _localAdvertBanner._IsScreenBaseSize = false;



        UIImage dashBoardBackImage = UIManager.CreateEntity<UIImage>(_gameViewPin, "dash_board_back_image");
        dashBoardBackImage._Position.z = 0.1f;
        dashBoardBackImage._Size = new Vector2(UIVariable._DefaultScreenWidth * 2, 186);
        dashBoardBackImage._IsAutoUpdate = false;
        dashBoardBackImage._IsScreenBaseSize = true;

        UIImage dashBoardShadowImage = UIManager.CopyEntity<UIImage>(dashBoardBackImage, "dash_board_shadow_image");
        dashBoardShadowImage._Position = new Vector3(0, -186, 0.1f);
        dashBoardShadowImage._Size = new Vector2(UIVariable._DefaultScreenWidth, 7);
        dashBoardShadowImage._Texture = "dash_board_shadow";
        dashBoardShadowImage._IsUseAlpha = true;

        // The pause button covers the whole dashboard.
        _pauseButton = UIManager.CreateEntity<UIBoard>(dashBoardBackImage, "pause_button");
        _pauseButton._Pivot = UI_PIVOT.Centre;
        _pauseButton._Position.z = -0.2f;
        _pauseButton._Size = dashBoardBackImage._Size;
        _pauseButton._IsAutoUpdate = false;
        _pauseButton._IsScreenBaseSize = true;



        // Indicators start pushed out by their own width, that is hidden; the right one copies the
        // left and mirrors its pivot and parent.
        _leftIndicatorImage = UIManager.CreateEntity<UIImage>(gameTopLeftPin, "left_indicator_image");
        _leftIndicatorImage._Size = new Vector2(260, 186);
        _leftIndicatorImage._Position.x = -_leftIndicatorImage._Size.x;
        _leftIndicatorImage._Texture = "left_indicator";
        _leftIndicatorImage._IsUseAlpha = true;
        _leftIndicatorImage._IsScreenBaseSize = true;
        _leftIndicatorImage._IsScreenBasePosition = true;

        _rightIndicatorImage = UIManager.CopyEntity<UIImage>(_leftIndicatorImage, "right_indicator_image");
        _rightIndicatorImage._Position.x = _rightIndicatorImage._Size.x;
        _rightIndicatorImage._Pivot = UI_PIVOT.TopRight;
        _rightIndicatorImage._Texture = "right_indicator";
        _rightIndicatorImage.SetParent(gameTopRightPin);

        // Direction arrows ride on the indicators; ResetIndicator recolours them for contrast.
        _leftDirectionImage = UIManager.CreateEntity<UIImage>(_leftIndicatorImage, "left_direction_image");
        _leftDirectionImage._Pivot = UI_PIVOT.Centre;
        _leftDirectionImage._Position = new Vector3(60, 0, -0.05f);
        _leftDirectionImage._Size = new Vector2(64, 64);
        _leftDirectionImage._Texture = "direction";
        _leftDirectionImage._IsUseAlpha = true;
        _leftDirectionImage._IsAutoUpdate = false;

        _rightDirectionImage = UIManager.CopyEntity<UIImage>(_leftDirectionImage, "right_direction_image");
        _rightDirectionImage._Position.x = -60;
        _rightDirectionImage._Angles.z = 180;
        _rightDirectionImage.SetParent(_rightIndicatorImage);

        UIShadowText timeTitleText = UIManager.CreateEntity<UIShadowText>(_gameViewPin, "time_title_text");
        timeTitleText._Pivot = UI_PIVOT.TopLeft;
        timeTitleText._Position = new Vector3(-90, -10);
        timeTitleText._Text = Locale.GetString((int)StringIndex.Time);
        timeTitleText._Size.x = 20;
        timeTitleText._Colour = Color.black;

        UIShadowText scoreTitleText = UIManager.CopyEntity<UIShadowText>(timeTitleText, "score_title_text");
        scoreTitleText._Pivot = UI_PIVOT.BottomRight;
        scoreTitleText._Position = new Vector3(90, -175);
        scoreTitleText._Text = Locale.GetString((int)StringIndex.Score);

        _timeText = UIManager.CreateEntity<UIShadowText>(_gameViewPin, "time_text");
        _timeText._Pivot = timeTitleText._Pivot;
        _timeText._Position = timeTitleText._Position + new Vector3(10, -13);
        _timeText._Text = "----";
        _timeText._Size.x = 70;

        _scoreText = UIManager.CopyEntity<UIShadowText>(_timeText, "score_text");
        _scoreText._Pivot = UI_PIVOT.TopRight;
        _scoreText._Position = scoreTitleText._Position + new Vector3(-10, 93);
        _scoreText._Text = "----";

        // The pause hint fades in and out with the ready panel in TweenFadeReadyUI.
        _pauseHelpText = UIManager.CopyEntity<UIShadowText>(_timeText, "pause_help_text");
        _pauseHelpText._Pivot = UI_PIVOT.Top;
        _pauseHelpText._Position = new Vector3(0, -60, 0.025f);
        _pauseHelpText._Size.x = 25;
        _pauseHelpText._Text = Locale.GetString((int)StringIndex.PauseHelp);
        _pauseHelpText._Alignment = TextAlignment.Center;
        _pauseHelpText._Colour = new Color(0, 0, 0, 0);
        _pauseHelpText._IsAutoUpdate = false;
        _pauseHelpText.UpdateSelf();
        _pauseHelpText.SetActive(false);
        #endregion
        

        #region Message
        _comboText = UIManager.CreateEntity<UIShadowText>(_gameViewPin, "combo_text");
        _comboText._Pivot = UI_PIVOT.Centre;
        _comboText._Position.z = -0.05f;
        _comboText._Size.x = 50;
        _comboText._Colour = Color.white * 0.5f;
        _comboText._Colour.a = 0;
        _comboText._ShadowColour = new Color(1, 1, 1, 0.5f);
        _comboText._Text = String.Format("<i>{0}</i>", Locale.GetString((int)StringIndex.Combo));

        // Five bonus labels form the ring used by TweenShowBonusText.
        _bonusText = new UIShadowText[5];
        for (uint i = 0; i < 5; i++)
        {
            _bonusText[i] = UIManager.CreateEntity<UIShadowText>(_gameViewPin, "bonus_text");
            _bonusText[i]._Pivot = UI_PIVOT.Centre;
            _bonusText[i]._Size.x = 40;
            _bonusText[i]._Colour = Color.white * 0.5f;
            _bonusText[i]._Alignment = TextAlignment.Center;
            _bonusText[i]._ShadowColour = new Color(1, 1, 1, 0.5f);
            _bonusText[i].SetActive(false);
        }
        #endregion
    }

    /// <summary>
    /// Builds the pause panel one screen height plus 50 below the screen, inactive;
    /// TweenMovePauseUIVertical brings it in.
    /// </summary>
    private void CreatePauseUI()
    {
        _pauseUIPin = UIManager.CreateEntity<UIPin>(null, "pause_ui_pin");
        _pauseUIPin._Position = new Vector3(0, -UIVariable._DefaultScreenHeight - 50, -1);
        _pauseUIPin._Pivot = UI_PIVOT.Centre;
        _pauseUIPin.SetActive(false);

        #region Board
        UIImage pauseBoard = UIManager.CreateEntity<UIImage>(_pauseUIPin, "pause_board_image");
        pauseBoard._Position.z = 0.1f;
        pauseBoard._Size = new Vector2(UIVariable._DefaultScreenWidth, UIVariable._DefaultScreenHeight);
        pauseBoard._Texture = "white";
        pauseBoard._Colour.a = 0.95f;
        pauseBoard._IsUseAlpha = true;
        pauseBoard._IsAutoUpdate = false;
        pauseBoard._IsScreenBaseSize = true;
        pauseBoard._IsScreenBasePosition = true;

        UIImage pauseBoardTopImage = UIManager.CopyEntity<UIImage>(pauseBoard, "pause_board_top_image");
        pauseBoardTopImage._Pivot = UI_PIVOT.Bottom;
        pauseBoardTopImage._Position.y = UIVariable._DefaultScreenHeight * 0.5f;
        pauseBoardTopImage._Texture = "menu_board_top";
        pauseBoardTopImage._Size = new Vector2(UIVariable._DefaultScreenWidth, 50);
        #endregion

        #region Buttons
        _resumeButton = UIManager.CreateEntity<UIBoard>(_pauseUIPin, "resume_button");
        _resumeButton._Pivot = UI_PIVOT.Right;
        _resumeButton._Size = new Vector2(UIVariable._DefaultScreenWidth * 0.65f, 90);
        _resumeButton._Position = new Vector3(UIVariable._DefaultScreenWidth * 0.5f, 50);
        _resumeButton._IsButton = true;
        _resumeButton._IsAutoUpdate = false;

        _retryButton = UIManager.CopyEntity<UIBoard>(_resumeButton, "retry_button");
        _retryButton._Position.y = _resumeButton._Position.y - 100;

        _pauseLeaderBoardButton = UIManager.CopyEntity<UIBoard>(_resumeButton, "pause_leader_board_button");
        _pauseLeaderBoardButton._Position.y = _retryButton._Position.y - 100;

        _pauseAchievementsButton = UIManager.CopyEntity<UIBoard>(_resumeButton, "pause_achievements_button");
        _pauseAchievementsButton._Position.y = _pauseLeaderBoardButton._Position.y - 100;

        _mainMenuButton = UIManager.CopyEntity<UIBoard>(_resumeButton, "main_menu_button");
        _mainMenuButton._Position.y = _pauseAchievementsButton._Position.y - 100;

        // The toggle sprites share a 2×2 sheet: 0 and 1 for sound on and off, 2 and 3 for music on
        // and off.
        _pauseMusicToggleButton = UIManager.CopyEntity<UISprite>(_resumeButton, "pause_music_toggle_button");
        _pauseMusicToggleButton._Position.x -= UIVariable._DefaultScreenWidth * 0.05f;
        _pauseMusicToggleButton._Position.y = _mainMenuButton._Position.y - 100;
        _pauseMusicToggleButton._Size = new Vector2((164f * 0.5f), (104f * 0.5f));
        _pauseMusicToggleButton._SpriteSize = new Vector2(2, 2);
        _pauseMusicToggleButton._SpriteIndex = Audio.IsTurnUpMusic ? 2 : 3;
        _pauseMusicToggleButton._Texture = "toggle_button";
        _pauseMusicToggleButton._IsButton = true;
        _pauseMusicToggleButton._IsUseAlpha = true;

        _pauseSoundToggleButton = UIManager.CopyEntity<UISprite>(_pauseMusicToggleButton, "pause_sound_toggle_button");
        _pauseSoundToggleButton._Position.x = _pauseMusicToggleButton._Position.x - _pauseMusicToggleButton._Size.x * 1.25f;
        _pauseSoundToggleButton._SpriteIndex = Audio.IsTurnUpEffect ? 0 : 1;
        #endregion

        #region Score
        UIShadowText scoreTitle = UIManager.CreateEntity<UIShadowText>(_pauseUIPin, "score_title_text");
        scoreTitle._Pivot = UI_PIVOT.Left;
        scoreTitle._Position = new Vector3(-290, 275);
        scoreTitle._Size.x = 50;
        scoreTitle._Text = Locale.GetString((int)StringIndex.PauseScore);

        _newHighScoreText = UIManager.CreateEntity<UIShadowText>(_pauseUIPin, "new_high_score_text");
        _newHighScoreText._Pivot = UI_PIVOT.Right;
        _newHighScoreText._Position = new Vector3(285, 170);
        _newHighScoreText._Size.x = 30;
        _newHighScoreText._Text = Locale.GetString((int)StringIndex.NewRecord);
        _newHighScoreText.UpdateSelf();
        _newHighScoreText.SetActive(false);

        _pauseScoreText = UIManager.CopyEntity<UIShadowText>(_newHighScoreText, "pause_score_text");
        _pauseScoreText._Position = new Vector3(270, scoreTitle._Position.y);
        _pauseScoreText._Size.x = 200;
        _pauseScoreText._Text = String.Format("<i>{0}</i>", "----");

        _pauseHighScoreText = UIManager.CopyEntity<UIShadowText>(_pauseScoreText, "pause_high_score_text");
        _pauseHighScoreText._Pivot = UI_PIVOT.Centre;
        _pauseHighScoreText._Position = new Vector3(0, 425);
        _pauseHighScoreText._Size.x = 30;
        _pauseHighScoreText._Text = Locale.GetString((int)StringIndex.HighScoreFriend);
        #endregion

        // The resume label is kept as a field so EndGame can dim it and ReadyGame can restore it.
        _resumeText = UIManager.CopyEntity<UIShadowText>(_pauseScoreText, "resume_text");
        _resumeText._Position = new Vector3(UIVariable._DefaultScreenWidth * 0.275f, 0);
        _resumeText._Size.x = 50;
        _resumeText._Text = Locale.GetString((int)StringIndex.Resume);
        _resumeText.SetParent(_resumeButton);

        UIShadowText retryText = UIManager.CopyEntity<UIShadowText>(_resumeText, "retry_text");
        retryText._Text = Locale.GetString((int)StringIndex.Retry);
        retryText.SetParent(_retryButton);

        UIShadowText pauseLeaderBoardText = UIManager.CopyEntity<UIShadowText>(_resumeText, "pause_leader_board_text");
        pauseLeaderBoardText._Text = Locale.GetString((int)StringIndex.LeaderBoard);
        pauseLeaderBoardText.SetParent(_pauseLeaderBoardButton);

        UIShadowText pauseAchievementsText = UIManager.CopyEntity<UIShadowText>(_resumeText, "pause_achievements_text");
        pauseAchievementsText._Text = Locale.GetString((int)StringIndex.Achievements);
        pauseAchievementsText.SetParent(_pauseAchievementsButton);

        UIShadowText mainMenuText = UIManager.CopyEntity<UIShadowText>(_resumeText, "main_menu_text");
        mainMenuText._Text = Locale.GetString((int)StringIndex.MainMenu);
        mainMenuText.SetParent(_mainMenuButton);
    }

    /// <summary>
    /// Rebuilds the stack as a doubly linked chain from the top (Brick.BeginBrick) down, each brick
    /// attached to the game view with a colour from a refilled bag.
    /// </summary>
    private void CreateBricks()
    {
        ResetUnpickedColours();

        #region Destory Bricks;
        if (Brick.BeginBrick)
        {
            for (Brick brick = Brick.BeginBrick; brick; brick = brick._LowerBrick)
            {
                brick.DestroyBrick();
            }
        }
        #endregion

        Brick prevBrick = null;
        for (uint i = 0; i < _numberOfBricks; i++)
        {
            GameObject brickObj = new GameObject("brick_object");
            Brick brick = brickObj.AddComponent<Brick>();

            brick.Create(_gameViewPin);
            brick.SetColour(PopColourIndex());

            // The first brick becomes the chain head; each later one links to the one above it.
            if (prevBrick)
            {
                brick._UpperBrick = prevBrick;
                prevBrick._LowerBrick = brick;
            }
            else
            {
                Brick.BeginBrick = brick;
            }
            prevBrick = brick;
        }
    }
    #endregion




    #region Tween
    /// <summary>
    /// Index 1 fades the main menu out and the select screen in; any other index does the reverse.
    /// Both screens are active during the fade, and the hidden one is deactivated at the end. Input
    /// is ignored throughout.
    /// </summary>
    private IEnumerator TweenFadeSelectMenuUI(int index)
    {
        Controller._IsIgnore = true;

        float alphaBegin = 0;
        float alphaEnd = 1;
        switch (index)
        {
            case 1:
                alphaBegin = 1;
                alphaEnd = 0;
                _selectMenuPin.SetActive(true);
                break;
            default:
                _mainMenuPin.SetActive(true);
                break;
        }

        float timer = 0;
        while (timer < 1)
        {
            // At 1.5 times frame time, the fade lasts about 0.67 seconds.
            timer += Time.deltaTime * 1.5f;
            _mainMenuPin._Colour.a = Math.QuadraticBezierCurves(alphaBegin, alphaEnd, alphaEnd, timer);
            _selectMenuPin._Colour.a = Math.QuadraticBezierCurves(alphaEnd, alphaBegin, alphaBegin, timer);

            _mainMenuPin.UpdateFamily();
            _selectMenuPin.UpdateFamily();

            yield return null;
        }
        // The timer can overshoot 1, so the end values are set exactly after the loop.
        _mainMenuPin._Colour.a = alphaEnd;
        _selectMenuPin._Colour.a = alphaBegin;

        _mainMenuPin.UpdateFamily();
        _selectMenuPin.UpdateFamily();
        switch (index)
        {
            case 1:
                _mainMenuPin.SetActive(false);
                break;
            default:
                _selectMenuPin.SetActive(false);
                break;
        }

        Controller._IsIgnore = false;
    }

    /// <summary>
    /// Moves the whole menu vertically: 0 returns it to the centre and reactivates it, 1 moves it
    /// down off screen for play, and 2 moves it up one screen to show the credits. Input is ignored
    /// while it runs.
    /// </summary>
    private IEnumerator TweenMoveMainMenuUIVertical(int index)
    {
        Controller._IsIgnore = true;

        float positionBegin = _menuUIPin._Position.y;
        float positionEnd = 0;

        switch (index)
        {
            case 1:
                positionEnd = -UIVariable._DefaultScreenHeight - 50;
                break;
            case 2:
                positionEnd = UIVariable._DefaultScreenHeight;
                break;
            default:
                _menuUIPin.SetActive(true);
                break;
        }

        float timer = 0;
        switch (index)
        {
            case 1:
                while (timer < 1)
                {
                    timer += Time.deltaTime;

                    _menuUIPin._Position.y = Math.QuadraticBezierCurves(positionBegin, positionBegin, positionEnd, timer);
                    _menuUIPin.UpdateFamily();

                    yield return null;
                }
                break;
            default:
                while (timer < 1)
                {
                    timer += Time.deltaTime;

                    _menuUIPin._Position.y = Math.QuadraticBezierCurves(positionBegin, positionEnd, positionEnd, timer);
                    _menuUIPin.UpdateFamily();

                    yield return null;
                }
                break;
        }
        _menuUIPin._Position.y = positionEnd;
        _menuUIPin.UpdateFamily();

        // After sliding away for play, the menu is deactivated and Variable._IsPause is set;
        // ControlReady clears it when play starts.
        if (index == 1)
        {
            Variable._IsPause = true;
            _menuUIPin.SetActive(false);
        }

        Controller._IsIgnore = false;
    }

    /// <summary>
    /// Moves the menu sideways: 0 to the centre, 1 one width left to show the options, 2 one width
    /// right to show the guide, and 3 waits about a second and then snaps to the centre. Unlike the
    /// other menu tweens, it does not block input.
    /// </summary>
    private IEnumerator TweenMoveMainMenuUIHorizontal(int index)
    {
        float positionBegin = _menuUIPin._Position.x;
        float positionEnd = 0;

        switch (index)
        {
            case 1:
                positionEnd = -UIVariable._DefaultScreenWidth;
                break;
            case 2:
                positionEnd = UIVariable._DefaultScreenWidth;
                break;
            default:
                break;
        }

        float timer = 0;
        switch (index)
        {
            case 3:
                while (timer < 1)
                {
                    timer += Time.deltaTime;

                    yield return null;
                }
                break;
            default:
                while (timer < 1)
                {
                    timer += Time.deltaTime * 1.5f;

                    _menuUIPin._Position.x = Math.QuadraticBezierCurves(positionBegin, positionEnd, positionEnd, timer);
                    _menuUIPin.UpdateFamily();

                    yield return null;
                }
                break;
        }
        _menuUIPin._Position.x = positionEnd;
        _menuUIPin.UpdateFamily();
    }

    /// <summary>
    /// Fades the ready panel and the pause hint together after the parameter's delay. Fading out
    /// deactivates both at the end; fading in activates them first and snaps to full alpha at the
    /// end.
    /// </summary>
    private IEnumerator TweenFadeReadyUI(TweenParametre parametre)
    {
        while(parametre.Delay > 0)
        {
            parametre.Delay -= Time.deltaTime;
            yield return null;
        }

        float alphaBegin = 1;
        float alphaEnd = 0;

        if (parametre.IsIn)
        {
            alphaBegin = 0;
            alphaEnd = 1;
            _readyUIPin.SetActive(true);
            _pauseHelpText.SetActive(true);
        }

        float timer = 0;
        while (timer < 1)
        {
            timer += Time.deltaTime;

            _readyUIPin._Colour.a = Math.QuadraticBezierCurves(alphaBegin, alphaEnd, alphaEnd, timer);
            _pauseHelpText._Colour.a = _readyUIPin._Colour.a;

            _readyUIPin.UpdateFamily();
            _pauseHelpText.UpdateFamily();
            yield return null;
        }

        if (!parametre.IsIn)
        {
            _readyUIPin.SetActive(false);
            _pauseHelpText.SetActive(false);
        }
        else
        {
            _readyUIPin._Colour.a = alphaEnd;
            _pauseHelpText._Colour.a = alphaEnd;

            _readyUIPin.UpdateFamily();
            _pauseHelpText.UpdateFamily();
        }
    }

    /// <summary>
    /// Fades a dimmed resume label from 0.125 to full over about two seconds; a label already at
    /// full alpha is just set again.
    /// </summary>
    private IEnumerator TweenFadeInResumeText()
    {
        if (_resumeText._Colour.a < 1)
        {
            float timer = 0;
            while (timer < 1)
            {
                timer += Time.deltaTime * 0.5f;

                _resumeText._Colour.a = Math.QuadraticBezierCurves(0.125f, 1, 1, timer);
                _resumeText.UpdateSelf();
                yield return null;
            }
        }
        _resumeText._Colour.a = 1;
        _resumeText.UpdateSelf();
    }

    /// <summary>
    /// Eases a raised music pitch back to 1 over about two seconds, starting from the pitch read
    /// when the coroutine begins.
    /// </summary>
    private IEnumerator TweenRestoreMusicPitch()
    {
        float currentPitch = Audio.GetMusicPitch();
        if (currentPitch > 1)
        {
            float timer = 0;
            while (timer < 1)
            {
                timer += Time.deltaTime * 0.5f;
                Audio.SetMusicPitch(Mathf.Lerp(currentPitch, 1, timer));
                yield return null;
            }
            Audio.SetMusicPitch(1);
        }
    }

    /// <summary>
    /// Blends the UI camera background over about two seconds to the black-and-white mode colour or
    /// to the default.
    /// </summary>
    private IEnumerator TweenChangeBackgroundColour()
    {
        Color currentColour = UIManager.GetUICameraBackgroundColour();
        Color destinationColour;

        switch (_gameMode)
        {
            case GameMode.BlackAndWhite:
                destinationColour = Constant.BLACK_AND_WHITE_MODE_BACKGROUND_COLOUR;
                break;
            default:
                destinationColour = UIVariable._DefaultUICameraBackgroundColour;
                break;
        }

        float timer = 0;
        while (timer < 1)
        {
            timer += Time.deltaTime * 0.5f;
            UIManager.SetUICameraBackgroundColour(Color.Lerp(currentColour, destinationColour, timer));
            yield return null;
        }
        UIManager.SetUICameraBackgroundColour(destinationColour);
    }

    /// <summary>
    /// Index 0 activates the pause panel and moves it to the centre; 1 moves it one screen height
    /// plus 50 down, then hides the new-record label and deactivates the panel. Each takes about
    /// half a second, and input is ignored meanwhile.
    /// </summary>
    private IEnumerator TweenMovePauseUIVertical(int index)
    {
        Controller._IsIgnore = true;

        float positionBegin = _pauseUIPin._Position.y;
        float positionEnd = 0;

        switch (index)
        {
            case 1:
                positionEnd = -UIVariable._DefaultScreenHeight - 50;
                break;
            default:
                _pauseUIPin.SetActive(true);
                break;
        }

        float timer = 0;
        switch (index)
        {
            case 0:
                while (timer < 1)
                {
                    timer += Time.deltaTime * 2;

                    _pauseUIPin._Position.y = Math.QuadraticBezierCurves(positionBegin, positionEnd, positionEnd, timer);
                    _pauseUIPin.UpdateFamily();

                    yield return null;
                }
                break;
            default:
                while (timer < 1)
                {
                    timer += Time.deltaTime * 2;

                    _pauseUIPin._Position.y = Math.QuadraticBezierCurves(positionBegin, positionBegin, positionEnd, timer);
                    _pauseUIPin.UpdateFamily();

                    yield return null;
                }
                break;
        }
        _pauseUIPin._Position.y = positionEnd;
        _pauseUIPin.UpdateFamily();

        if (index == 1)
        {
            if (_newHighScoreText.Active)
                _newHighScoreText.SetActive(false);

            _pauseUIPin.SetActive(false);
        }

        Controller._IsIgnore = false;
    }

    /// <summary>
    /// Pulses the time text from double size back to normal over about half a second after a
    /// demerit.
    /// </summary>
    private IEnumerator TweenImpactTime()
    {
        Vector2 scaleBegin = Vector2.one * 2;
        Vector2 scaleEnd = Vector2.one;

        float timer = 0;
        while (timer < 1)
        {
            timer += Time.deltaTime * 2;

            _timeText._Scale = Math.QuadraticBezierCurves(scaleBegin, scaleBegin, scaleEnd, timer);
            _timeText.UpdateSelf();
            yield return null;
        }
    }

    /// <summary>
    /// Tints the time text from the default colour to red over about half a second; it restarts
    /// every second while under 15 seconds, and ResetGameEntities stops it.
    /// </summary>
    private IEnumerator TweenColouringTime()
    {
        Color colourBegin = UIVariable._DefaultTextColour;
        Color colourEnd = Color.red;

        float timer = 0;
        while (timer < 1)
        {
            timer += Time.deltaTime * 2;

            _timeText._Colour = Math.QuadraticBezierCurves(colourBegin, colourBegin, colourEnd, timer);
            _timeText.UpdateSelf();
            yield return null;
        }
    }

    /// <summary>
    /// Waits five seconds, picks one of the two banner sprites at random, and then slides the
    /// banner down over about four seconds.
    /// </summary>
    private IEnumerator TweenShowLocalAdvert()
    {
        float timer = 0;
        while (timer < 5)
        {
            timer += Time.deltaTime;
            yield return null;
        }
        timer = 0;

        float positionBegin = _localAdvertBanner._Size.y;
        float positionEnd = 0;
        _localAdvertBanner._SpriteIndex = UnityEngine.Random.Range(0, 2);
        while (timer < 1)
        {
            timer += Time.deltaTime * 0.25f;

            _localAdvertBanner._Position.y = Math.QuadraticBezierCurves(positionBegin, positionEnd, positionEnd, timer);
            _localAdvertBanner.UpdateSelf();
            yield return null;
        }
        _localAdvertBanner._Position.y = positionEnd;
        _localAdvertBanner.UpdateSelf();
    }

    /// <summary>
    /// Moves the combo label from 30% of the screen width on one side toward 10% on the other,
    /// swelling and shrinking while it fades out over about one second. A right swipe moves it
    /// rightward, and a left swipe mirrors the path.
    /// </summary>
    private IEnumerator TweenShowComboText(bool isLeft)
    {
        Vector2 scale = Vector2.one * 2.5f;

        float positionBegin = UIVariable._DefaultScreenWidth * -0.3f;
        float positionEnd = UIVariable._DefaultScreenWidth * 0.1f;
        if (isLeft)
        {
            positionBegin *= -1;
            positionEnd *= -1;
        }

        float timer = 0;
        while (timer < 1)
        {
            timer += Time.deltaTime;

            _comboText._Scale = Math.QuadraticBezierCurves(Vector2.one, scale, Vector2.one, timer);

            _comboText._Position.x = Math.QuadraticBezierCurves(positionBegin, positionEnd, positionEnd, timer);
            _comboText._Colour.a = Math.QuadraticBezierCurves(0.5f, 0f, 0, timer);
            _comboText.UpdateSelf();
            yield return null;
        }
    }

    /// <summary>
    /// Flies a bonus label along an arc from beside the swipe, up 400 units and down to 500 below
    /// the starting height, growing, then shrinking and fading over about 1.3 seconds; it then
    /// hides the label.
    /// </summary>
    private IEnumerator TweenShowBonusText(TweenParametre parametre)
    {
        Vector2 scaleBegin = Vector2.one;
        Vector2 scaleMiddle = Vector2.one * 2.5f;
        Vector2 scaleEnd = Vector2.one * 0.5f;

        Vector2 positionBegin = new Vector2(UIVariable._DefaultScreenWidth * -0.2f, parametre.Height + 50);
        Vector2 positionMiddle = new Vector2(UIVariable._DefaultScreenWidth * 0.3f, parametre.Height + 400);
        Vector2 positionEnd = new Vector2(UIVariable._DefaultScreenWidth * 0.4f, parametre.Height - 500);
        if (parametre.IsLeft)
        {
            positionBegin.x *= -1;
            positionMiddle.x *= -1;
            positionEnd.x *= -1;
        }

        // Takes the next label in the ring of five, so a sixth popup reuses the first label even
        // if it is still animating.
        UIShadowText text = _bonusText[_bonusTextIndex];
        _bonusTextIndex++;
        if (_bonusTextIndex >= 5)
        {
            _bonusTextIndex = 0;
        }

        text.SetActive(true);
        text._Text = parametre.Text;

        float timer = 0;
        while (timer < 1)
        {
            timer += Time.deltaTime * 0.75f;

            text._Scale = Math.QuadraticBezierCurves(scaleBegin, scaleMiddle, scaleEnd, timer);

            text._Position.x = Math.QuadraticBezierCurves(positionBegin.x, positionMiddle.x, positionEnd.x, timer);
            text._Position.y = Math.QuadraticBezierCurves(positionBegin.y, positionMiddle.y, positionEnd.y, timer);
            text._Colour.a = Math.QuadraticBezierCurves(1f, 0.5f, 0, timer);
            text.UpdateSelf();
            yield return null;
        }
        text.SetActive(false);
    }
    #endregion
}
