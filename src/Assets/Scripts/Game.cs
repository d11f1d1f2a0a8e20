using System.Collections;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Single scene controller; Awake publishes it through Instance and hands it to the HUD, background
/// layers, player and actors.
/// </summary>
public class Game : MonoBehaviour
{
// CONSTANTS
public const float TargetWidth   = 10f;
/// <summary>
/// Half of TargetWidth: world x runs from -xBorder to +xBorder, and LastActor never places new
/// actors left of +xBorder, the right edge.
/// </summary>
public const float xBorder       = 5f;
public const float PhysicalWidth = 10f;
public const float PhysicalHeight= 6f;
private const string UnityAdsId = "UNITY_ADS_GAME_ID";
/// <summary>
/// Full-daylight sky colour; DayNightEffect scales all three parts by DayLight, so at DayLight 0.5
/// the camera background is about (0.235, 0.345, 0.46).
/// </summary>
private const float SkyRed = 0.47f;
private const float SkyGreen = 0.69f;
private const float SkyBlue = 0.92f;
/// <summary>
/// Scroll speeds in world units per second: Move multiplies Time.deltaTime by one of these, so
/// running covers 3 units per second and walking 1.
/// </summary>
private const int RunnerSpeedStoped = 0;
private const int RunnerSpeedWalking = 1;
private const int RunnerSpeedRunning = 3;
/// <summary>
/// Capacity of ActorList; ActorCount is the number of slots in use.
/// </summary>
private const int MaxActorCount = 15;
/// <summary>
/// Length of one DayNightEffect tick in seconds; PlayTime grows by this much per tick and Actor04
/// spaces its power-ups by it.
/// </summary>
private const int SecondsPerTick = 5;
/// <summary>
/// Number of HUD life icons; store lives top Lives up to this and the Immortality item sets Lives
/// to it.
/// </summary>
private const int PlayerMaxLives = 4;
/// <summary>
/// Multiplied by 5 to give the shield's immortality span passed to MakeImmortal, so a shield gives
/// 20 against 5 for the Immortality item.
/// </summary>
private const int ImmortalitySpan = 4;
/// <summary>
/// Reload value for Supply: SupplyPowerUp grants one store power-up, then refuses the next three
/// calls.
/// </summary>
private const int SupplySpan = 3;
/// <summary>
/// Power-up heights used by SpawnPowerUp: in worlds 1, 3 and 4 an item rises 2.89 plus up to 0.4 at
/// random above the spawn line, while world 2 uses a fixed 3.3.
/// </summary>
private const float PowerUpStdH = 2.2f;
private const float PowerUpMinH = 2.89f;
private const float PowerUpExtraH = 0.4f;
private const float PowerUpStdHW02 = 3.3f;
private const float PowerUpExtraHW02 = 0f;
// UNITY INSPECTOR VARIABLES
public GameObject TouchMe;      // UI element that points out where to touch
public AudioSource UISound;     // Audiosource on UI Layer for menu-buttons sound
public AudioClip UISoundMenu;   // standard menu buttons
public AudioClip UISoundOption; // switches and options
//
public GameObject UIBackground;
//
public GameObject UIUnbox;
public GameObject UIRateUs;
public GameObject UIEnd;
//
public GameObject UISplash;   // SPLASH SCREEN
public GameObject UITitle;    // TITLE
public GameObject UIMenu;     // MENU
//
// OPTIONS
public GameObject UIAudio;    // AUDIO SETTINGS
public GameObject UIGesture;  // GESTURE SETTINGS
//
// STORE
public GameObject UIStoreAdvice;  // STORE ADVICE FOR BUYS
public GameObject UIStore;        // STORE
public GameObject UIStoreBuy;     // CONFIRM PURCHASE
//
// STATISTICS
public GameObject UIStatistics;
public GameObject UIStatsStore;
//
public GameObject UIHowToPlay;
//
public GameObject UICredits;
//
public GameObject UIFacebook;
//
// LEVEL SELECTION
public GameObject UISelectLevel;
public GameObject UISelectedLevel;
//
// PLAYING
public GameObject UIHUD;          // HEAD UP DISPLAY
public GameObject UICues;         // CUE FINGERS
public GameObject UIGameOver;     // GAME OVER UI MESSAGE
//
public GameObject UILevelCompleted;
public GameObject UICycleCompleted;
//
public GameObject UILevelUnlocked;
public GameObject UIPresent;        // FREE COINS PRESENT
//
public GameObject UIAdWatched;
//
// NAVIGATION BUTTONS
public GameObject UIMenuBtn;
public GameObject UIHomeBtn;
public GameObject UIIntroBtn;
public GameObject UIPlayBtn;
public GameObject UIRewindBtn;
public GameObject UIOkBtn;
//
public GameObject UIGestureOpt;
//
public Text UIMusicValue;
public Text UISoundFxValue;
//
// GESTURE OPTIONS
public GameObject UITapOpt;
public GameObject UIButtonOpt;
public GameObject UISwipeOpt;
//
// STATISTICS VALUES
public Text UIBestScoreVal;
public Text UIAverageScoreVal;
public Text UIGlobalScoreVal;
public Text UIExperienceVal;
public Text UIChacalsVal;
public Text UIVersionIDVal;
//
// BALANCES
public Text UILives;
public Text UITacos;
public Text UICoinsVal;
public Text UI10Pesos;
public Text UIShields;
public Text UIEnchiladas;
//
// HOW TO PLAY SLIDES
public GameObject UIHTPSlide2;
public GameObject UIHTPSlide3Tap;
public GameObject UIHTPSlide3Swp;
public GameObject UIHTPSlide3Kbd;
//
public Text UIFBMessage;
public GameObject UIFBShare;
// LEVEL SELECTION BUTTONS
public LevelButton[] UILevelOpt;
//
// GAME OVER OBJECTS
public Text UIOverTitle;
public Text UIOverScoreVal;
public Text UIOverBestVal;
public Text UIOverCoinsVal;
public GameObject UIFreeCoins;
public GameObject UIEarnCoins;
public GameObject UIFacebookBtn;
//
// LEVEL COMPLETED OBJECTS
public Text UICompletedText;
public Text UICompletedDescr;
public Image UICompletedHead;
public Sprite UICompletedHappy;
public Sprite UICompletedAngry;
public Image[] UICompletedStar;
public Sprite UIStarEmpty;
public Sprite UIStarFull;
public Text UILevelUnlockedTxt;
//
// CYCLE COMPLETED OBJECTS
public Text UICycleCompletedVal;
public Image UICycleCompletedHead;
public Sprite[] ChacalHead;
public Image[] UICycleStar;
public GameObject MovieScreen;    // FULL SCREEN-SIZE SCREEN FOR VIDEO
// HUD OBJECTS
public Text UIScore;
public Image[] UILife;            // LIVES COUNTER
public Image UIPicture;
public GameObject UIBriefcase;
public GameObject UIShield;
public GameObject UIMeters;
public Sprite sLifeOn;
public Sprite sLifeOff;
public Sprite sLifeExtra;
public Text UIPresntCoins;        // FREE COINS AMOUNT
//
public Text UIAdWatchedTitle;
public Text UIAdWatchedDescrip;
public GameObject UIAdWatchedToogle;
//
// GAME WORLDS
public GameObject[] BackgroundLayer;
public GameObject PlayerPrefab;
public Transform Pool;                // THE ENEMY ELEMENT CONTAINER
public GameObject[] W01Enemy;
public GameObject[] W02Enemy;
public GameObject[] W03Enemy;
public GameObject[] W04Enemy;
public GameObject[] PfCoin;
public GameObject PfExtraLife;
public GameObject PfImmortality;
public GameObject PfShield;
// STORE
public Text StoreAdviceDescrip;
public RectTransform StorePanel;
public Text StoreCoins;               // BALANCE
public Text StoreSpending;            // PURCHASE BILL DISPLAY
public Text StoreBuyTacos;
public Text StoreBuyLives;
public Text StoreBuy10Coins;
public Text StoreBuyShields;
public Text StoreBuyEnchiladas;
public Text StoreBuyBill;             // PURCHASE BILL
public GameObject StoreBuyBtn;
public GameObject StoreClearBtn;
// STARS BY LEVEL
public Image[] StarsLevel1;
public Image[] StarsLevel2;
public Image[] StarsLevel3;
public Image[] StarsLevel4;
public Image[] StarsLevel5;
public Image[] StarsLevel6;
public Image[] StarsLevel7;
public Image[] StarsLevel8;

/// <summary>
/// Set in Awake so other components can reach this controller.
/// </summary>
public static Game Instance;
/// <summary>
/// Incremented by each RestartGame; FindClosestEnemy captures it and stops acting once it changes,
/// so a restart cancels its effect.
/// </summary>
internal int GameId;
internal bool Mute;
/// <summary>
/// World height that fits TargetWidth at the screen aspect; yBorder is half of it and also the
/// camera's orthographic size.
/// </summary>
internal float TargetHeight;
internal float yBorder;
/// <summary>
/// Sky brightness from 0 to 1, moved by DayNightEffect.
/// </summary>
internal float DayLight;
/// <summary>
/// Step handler of the current world; PrepareGame picks the first one by level, and worlds 2 to 4
/// install themselves once they start while Playing, so RestartGame re-enters the world that was
/// reached.
/// </summary>
internal BackgroundChange World;
private int CntActorSpawned; // COUNT OF ENEMY-KIND ACTORS
private int CntActorCrashes; // COUNT OF CRASHES
private int CntCoinSpawned; // COUNT OF COINS SPAWNED
private int CntCoinCatched; // COUNT OF COINS COLLECTED
private int CntBrfcSpawned; // COUNT OF BRIEFCASE SPAWNED
private int CntBrfcCatched; // COUNT OF BRIEFCASE COLLECTED
/// <summary>
/// Best star count per level, indexed by GameLevel 0 to 7, loaded from the Stars0 to Stars7 values
/// and only ever raised by LevelUp.
/// </summary>
private int[] LevelStars;   // STARS SCORED ON EVERY LEVEL
// 
// MAIN VARIABLES FOR THE GAME LOGIC
private RectTransform TouchMeTr;
private float UIWidth;
private float UIHeight;
/// <summary>
/// Screen state; the end-of-run methods return early unless it is Playing, so only the first of
/// GameOver, LevelCompleted, World04Completed or CycleCompleted in a run takes effect.
/// </summary>
private UIStatus Status;
private Text Title;
/// <summary>
/// Action for the Escape key, run by UIInput; null disables going back.
/// </summary>
private GoBack Return;
private Camera Cam;
private DesktopVideo Video;
/// <summary>
/// All AudioSource components on this object in component order; index 0 plays on menus and indices
/// 1 to 3 are picked per world or level.
/// </summary>
private AudioSource[] MainTheme; // MUSIC
private AudioSource PlayingTheme;// THE PLAYING MUSIC SCORE
private AudioSource PlayNext;    // THE SELECTED MUSIC SCORE TO SWITCH TO
private float DayLightInc;
// 
private int MusicFadeState;   // STATUS OF MUSIC FADE
private bool MuteMusic;       // MUSIC ON/OFF SWITCH
// 
private int GestureCtl;    // USER INPUT MODE SELECTION
private GameObject CurrentGesture;
// 
private int HowToPlayStep;
private GameObject ShowSlide;
// 
private GameObject CurrentLevel;
private int UnlockedLevel;        // RECORDED UNLOCKED LEVEL FOR THIS USER
private int BestScore;            // BEST SCORE RECORDED
private int GlobalScore;          // THE SCORE CUMULATED FROM EVERY GAME PLAYED
private int Coins;                // COIN BALANCE
/// <summary>
/// Count of scoring actors the runner got past in the current run; SaveScore folds it into the
/// Success totals that drive SkillLevel.
/// </summary>
private int SuccessCurrent;
private int SuccessGlobal;
private int SuccessBest;
private int SuccessAverage;
private int SuccessTimes;         // COUNT OF GAMES PLAYED
private int SuccessChacal;
private int SkillLevel;
private int GameLevel;            // CURRENT GAME LEVEL
// 
private BackgroundUI BackgroundScn;
private Animator GameOverAnim;
// 
// PLAYING THE GAME VARIABLES
private HUD HUD;
private int Score;
private int Meters;
private Text MetersDsp;
/// <summary>
/// The routine Update calls each frame; swapping it changes the input mode.
/// </summary>
private UpdateDriver Updater;
private Background[] SceneLayer;
private int SceneLayerCount;
private Runner Player;
/// <summary>
/// Spawner of the current world, called whenever Move gets a Spawn result from an actor.
/// </summary>
private ActorSpawner SpawnActor;
/// <summary>
/// Y of the spawn line for the current world; world 2 uses a line one TargetHeight below the lower
/// screen edge.
/// </summary>
private float SpawnY;
private Actor[] ActorList;
private int ActorCount;
private int Lives;
/// <summary>
/// Countdown for store power-ups (see SupplyPowerUp); surprises are also refused while it is 0 or
/// freshly reloaded.
/// </summary>
private int Supply;
private bool LifeRestoreAllowed;
private bool Shielded;          // PLAYER SHIELD ACTIVATED
private int PerfectScoreCount;
private int WorldStep;          // COUNTING THE STEPS THROUGH THE CURRENT WORLD
/// <summary>
/// Step at which the current world starts ending; worlds 1 and 3 scale it by Time.timeScale.
/// </summary>
private int WorldStepMax;
private bool WorldChanging;
private bool WorldReenter;
/// <summary>
/// Live enemies in ActorList; RandomEnemy narrows its random range by this count.
/// </summary>
private int Enemies;            // SPAWNED UP TO THE MOMENT
private int RunnerSpeed;
/// <summary>
/// Speed that Run restores; StopGame saves RunnerSpeed here.
/// </summary>
private int PauseSpeed;
/// <summary>
/// Sound-effects switch as the player set it; Run copies it into Mute, while StopSound forces Mute
/// on.
/// </summary>
private bool PauseMute;
private int PowerUps;
/// <summary>
/// True while the game-over panel waits for its buttons; GetFreeCoins clears it so
/// GameOverYieldControl does not show them over the present.
/// </summary>
private bool GameOverScreen;
private bool CountDown;
private bool Surprise;
private int EnemyCount;
/// <summary>
/// Per-world spawn counter: enemy rolls in world 2, sequence position in world 3, and the PlayTime
/// of the last power-up in world 4.
/// </summary>
private int ActorStep;
/// <summary>
/// Seconds of scaled time counted by DayNightEffect; CoinTime holds its value at the last free-coin
/// claim.
/// </summary>
private int PlayTime;
private int CoinTime;
/// <summary>
/// Current free-coin waiting span in seconds; FreeCoinsParams moves it through its stages and sets
/// FreeCoins to match.
/// </summary>
private int FreeCoinSpan;
private int FreeCoins;
// 
// STORE
private bool StoreAdviced;
/// <summary>
/// Total price of items picked but not yet bought; the Buy fields count those items.
/// </summary>
private int StoreBalance;
private int StoreTacos;
private int StoreLives;
private int Store10Coins;
private int StoreShields;
private int StoreEnchiladas;
/// <summary>
/// Store item widgets found under UIStore, used in the order tacos, lives, coin replacements,
/// shields, enchiladas.
/// </summary>
private StoreFile[] StoreItem;
private int BuyTacos;
private int BuyLives;
private int Buy10Coins;
private int BuyShields;
private int BuyEnchiladas;
// 
private byte[] IV;
private byte[] KB;
// 
private int SysResetVotes;

// SWITCHES OFF EVERY USER INTERFACE OBJECT
public void ClearUI() {
    // UIBackground is the one panel switched on; navigation buttons are left as they were, so
    // callers set those themselves.
    this.UIBackground.SetActive(true);
    this.TouchMe.SetActive(false);
    this.UIUnbox.SetActive(false);
    this.UIRateUs.SetActive(false);
    this.UIEnd.SetActive(false);
    this.UITitle.SetActive(false);
    this.UIMenu.SetActive(false);
    this.UIAudio.SetActive(false);
    this.UIGesture.SetActive(false);
    this.UIStoreAdvice.SetActive(false);
    this.UIStore.SetActive(false);
    this.UIStoreBuy.SetActive(false);
    this.UIStatistics.SetActive(false);
    this.UIStatsStore.SetActive(false);
    this.UIHowToPlay.SetActive(false);
    this.UICredits.SetActive(false);
    this.UIFacebook.SetActive(false);
    this.UISelectLevel.SetActive(false);
    this.UISelectedLevel.SetActive(false);
    this.UIGameOver.SetActive(false);
    this.UILevelCompleted.SetActive(false);
    this.UICycleCompleted.SetActive(false);
    this.UIPresent.SetActive(false);
    this.UIAdWatched.SetActive(false);
    this.UIHUD.SetActive(false);
    this.UICues.SetActive(false);
    this.UIGameOver.SetActive(false);
}

/// <summary>
/// Leaves the first-launch box screen for the store, with Home as the only way out, and points the
/// touch hint at Home.
/// </summary>
public void Unbox() {
    this.MenuSound(this.UISoundMenu);
    this.UIUnbox.SetActive(false);
    this.Store();
    this.UIMenuBtn.SetActive(false);
    this.UIHomeBtn.SetActive(true);
    this.UIPlayBtn.SetActive(false);

    this.ShowTouchMe(this.UIHomeBtn.GetComponent<RectTransform>());
}

/// <summary>
/// Entry screen, where Escape quits; menu music starts only if music is enabled and the first theme
/// is not already playing.
/// </summary>
public void Splash() {
    this.MenuSound(this.UISoundMenu);
    this.Return = new GoBack(this.Quit);
    //
    this.ClearUI();
    if (this.MuteMusic == false && this.MainTheme[0].isPlaying == false) {
        this.PlayMusic();
    }
    //
    this.UISplash.SetActive(true);
    //
    if (this.Status == UIStatus.Playing)
    {
        return;
    }
    this.UIMenuBtn.SetActive(false);
    this.UIHomeBtn.SetActive(false);
    this.UIPlayBtn.SetActive(false);
    this.UIRewindBtn.SetActive(false);
    this.UIIntroBtn.SetActive(true);

    this.Video.Stop();
}

/// <summary>
/// Main menu, titled after the state it is entered from.
/// </summary>
public void Menu() {
    this.MenuSound(this.UISoundMenu);
    //     
    if (this.Updater == new UpdateDriver(this.AutoInput)) {
        this.StopGame(true);
    }
    if (this.Status == UIStatus.Awaken) {
        this.Title.text = Language.Text(24);
    } else if (this.Status == UIStatus.Paused) {
        this.Title.text = Language.Text(118);
    } else if (this.Status == UIStatus.GameOver) {
        this.Title.text = Language.Text(119);
    } else if (this.Status == UIStatus.LevelCompleted) {
        this.Title.text = Language.Text(120);
    }
    this.Return = new GoBack(this.Splash);
    //
    this.ShowSlide.SetActive(false);
    //
    this.UISplash.SetActive(false);
    this.UITitle.SetActive(true);
    this.UIMenu.SetActive(true);
    this.UIAudio.SetActive(false);
    //
    this.UIGesture.SetActive(false);
    //
    this.UIStoreAdvice.SetActive(false);
    this.UIStore.SetActive(false);
    this.UIStatistics.SetActive(false);
    this.UIStatsStore.SetActive(false);
    this.UIHowToPlay.SetActive(false);
    this.UICredits.SetActive(false);
    this.UIFacebook.SetActive(false);
    this.UISelectLevel.SetActive(false);
    this.UIGameOver.SetActive(false);
    this.UIPresent.SetActive(false);
    this.UIAdWatched.SetActive(false);
    //
    this.UIMenuBtn.SetActive(false);
    //
    this.UIIntroBtn.SetActive(false);
    this.UIHomeBtn.SetActive(true);
    this.UIPlayBtn.SetActive(true);
    // Rewind is offered only once a game has started, so not on first arrival from the splash.
    if (this.Status != UIStatus.Awaken) {
        this.UIRewindBtn.SetActive(true);
    }
    this.UIGestureOpt.SetActive(false);
}

/// <summary>
/// Plays the intro video full screen; music is stopped first unless it is already muted, and Escape
/// goes back to the splash.
/// </summary>
public void Intro() {
    this.MenuSound(this.UISoundMenu);
    if (!this.MuteMusic) {
        this.StopMusic();
    }
    //
    this.Return = new GoBack(this.Splash);
    this.UISplash.SetActive(false);
    //
    this.UIBackground.SetActive(false);
    //
    this.UIMenuBtn.SetActive(false);
    this.UIRewindBtn.SetActive(false);
    this.UIHomeBtn.SetActive(true);
    this.UIIntroBtn.SetActive(false);

    this.Video.Play();
}

/// <summary>
/// Play button: leaves every menu and chooses the next step from Status.
/// </summary>
public void Play() {
    this.MenuSound(this.UISoundMenu);
    //
    if (this.Updater == new UpdateDriver(this.AutoInput)) {
        this.StopGame(false);
    }
    this.Return = null;
    //
    this.UISplash.SetActive(false);
    this.UITitle.SetActive(false);
    this.UIMenu.SetActive(false);
    this.UIAudio.SetActive(false);
    this.UIGesture.SetActive(false);
    this.UIStoreAdvice.SetActive(false);
    this.UIStore.SetActive(false);
    this.UIStatistics.SetActive(false);
    this.UIStatsStore.SetActive(false);
    this.UIHowToPlay.SetActive(false);
    this.UICredits.SetActive(false);
    this.UIFacebook.SetActive(false);
    this.UIGameOver.SetActive(false);
    this.UIPresent.SetActive(false);
    this.UIAdWatched.SetActive(false);
    //
    this.UIMenuBtn.SetActive(false);
    this.UIHomeBtn.SetActive(false);
    this.UIIntroBtn.SetActive(false);
    this.UIPlayBtn.SetActive(false);
    this.UIRewindBtn.SetActive(false);
    //
    this.UIBackground.SetActive(true);
    //
    this.Video.Stop();
    this.MovieScreen.SetActive(false);
    //
    if (this.StoreAdviced == true) {
        this.RestartGame();
        return;
    }
    //
    if (this.Status == UIStatus.GameOver) {
        this.RestartGame();
    } else if (this.Status == UIStatus.Paused) {
        this.ResumeGame();
    } else {
        if (this.UnlockedLevel == 0) {              // FIRST TIME PLAYING
            this.HowToPlay(false);
        } else {
            this.UISelectLevel.SetActive(true);
            this.UIMenuBtn.SetActive(true);
        }
    }
}

/// <summary>
/// Starts a fresh run of the current world; unless the advice was just shown, StoreAdvice may show
/// it and end here, and the player then has to press Play again.
/// </summary>
public void RestartGame() {
    //
    if (this.StoreAdviced == true) {
        this.StoreAdviced = false;
    } else {
        if (this.StoreAdvice()) {
            this.StoreAdviced = true;
            return;
        }
    }
    //
    this.GameId++;
    //
    for (int i = 0; i < this.SceneLayerCount; ++i) {
        this.SceneLayer[i].Restart();
    }
    //
    // REMOVE ALL ACTORS
    for (int i = 0; i < this.ActorCount; ++i) {
        this.ActorList[i].Restart();
    }
    // STORED COIN PURCHASE IF ANY
    if (this.Store10Coins > 0) {
        this.ResetCoins(true);
        this.Store10Coins--;
        this.SetFileValue("Store10Coins", this.Store10Coins.ToString());
    } else {
        this.ResetCoins(false);
    }
    // STORED LIFE PURCHASE IF ANY
    if (this.StoreLives > 0 && this.Lives < PlayerMaxLives) {
        int i = PlayerMaxLives - this.Lives;
        if (this.StoreLives < i) {
            i = this.StoreLives;
        }
        this.Lives += i;
        this.StoreLives -= i;
        this.SetFileValue("StoreLives", this.StoreLives.ToString());
        this.SetFileValue("Lives", this.Lives.ToString());
    }
    //
    // RESET 
    this.CntActorSpawned = 0;
    this.CntActorCrashes = 0;
    this.CntCoinSpawned = 0;
    this.CntCoinCatched = 0;
    this.CntBrfcSpawned = 0;
    this.CntBrfcCatched = 0;
    this.ActorCount = 0;
    this.Enemies = 0;
    this.Surprise = false;
    this.WorldStep = 0;
    this.PowerUps = 0;
    this.Supply = 0;
    this.WorldChanging = false;
    this.Shielded = false;
    this.LifeRestoreAllowed = true;
    this.PauseSpeed = RunnerSpeedStoped;
    // A run never starts with zero lives.
    if (this.Lives == 0) {
        this.Lives = 1;
    }
    this.Crash(false, false);  // LOADS THE LIVES ON THE HUD
    //
    // RESTART
    this.Player.Restart();
    this.UIBriefcase.SetActive(false);
    this.UIShield.SetActive(false);
    this.UIMeters.SetActive(false);
    //
    // SET PLAYING
    this.CountDown = true;
    this.Score = 0;
    this.SuccessCurrent = 0;
    this.UIScore.text = "0";
    //
    Cam.transform.position = new Vector3(0f, 0f, -10f);
    //
    this.WorldReenter = true;
    this.World.Invoke();

    this.SyncScene(GameSignal.Start);

    this.ResumeGame();
}

/// <summary>
/// Fades the background overlay out; the run itself is started later through ReadyToPlay and Run.
/// </summary>
public void ResumeGame() {
    this.BackgroundScn.FadeOut();
}

/// <summary>
/// Shows the HUD with its countdown, clears the start flag and cross-fades to the level's theme:
/// index 2 for level 1, 3 for level 2, 1 otherwise.
/// </summary>
public void ReadyToPlay() {
    //
    this.UIHUD.SetActive(true);
    //
    if (this.CountDown == true) {
        this.CountDown = false;  // ONLY AT START / RESTART
        this.HUD.CountDown();
    } else {
        this.HUD.CountDown();
    }
    //
    int i;
    switch (this.GameLevel) {
    case (1):
        i = 2;
        break;
    case (2):
        i = 3;
        break;
    default:
        i = 1;
        break;
    }
    this.StartCoroutine(this.FadeMusic(this.MainTheme[i]));
}

/// <summary>
/// Hands the frame to KeyboardInput, restores the speed and sound setting kept in PauseSpeed and
/// PauseMute, then unpauses layers, actors and the runner with that setting.
/// </summary>
public void Run() {
    //
    this.Updater = new UpdateDriver(this.KeyboardInput);
    this.RunnerSpeed = this.PauseSpeed;
    this.Mute = this.PauseMute;
    this.Status = UIStatus.Playing;
    //
    int i;
    for (i = 0; i < this.SceneLayerCount; ++i) {
        this.SceneLayer[i].Mute(this.Mute);
    }
    for (i = 0; i < this.ActorCount; ++i) {
        this.ActorList[i].Resume(this.Mute);
    }
    this.Player.Resume(this.Mute);
}

/// <summary>
/// Resumes at full running speed whatever speed was saved at the pause.
/// </summary>
public void DoRun() {

    this.PauseSpeed = RunnerSpeedRunning;
    this.Run();
    this.Player.Run();
}

/// <summary>
/// Goes back to play from the menu: level selection, or straight into a run for a first-time
/// player; Escape returns to the menu.
/// </summary>
public void Rewind() {
    //
    this.Return = new GoBack(this.Menu);
    //
    this.UITitle.SetActive(false);
    this.UIMenu.SetActive(false);
    //
    this.UIHomeBtn.SetActive(false);
    this.UIMenuBtn.SetActive(true);
    this.UIRewindBtn.SetActive(false);
    this.UIPlayBtn.SetActive(false);
    //
    if (this.UnlockedLevel == 0) {              // FIRST TIME PLAYING
        this.RestartGame();
        return;
    }
    this.UISelectLevel.SetActive(true);
}

/// <summary>
/// Acts only when not already paused: stops sound and the run, blacks out the scene and shows the
/// menu with Play to resume.
/// </summary>
public void Pause() {
    //
    if (this.Status == UIStatus.Paused) {
        return;
    }
    this.Status = UIStatus.Paused;
    this.StopSound();
    this.StopGame(true);
    this.HUD.FadeOut();
    this.UICues.SetActive(false);
    //
    this.UIBackground.SetActive(true);
    this.BackgroundScn.FadeIn();
    this.UIPlayBtn.SetActive(true);
    this.Menu();
}

/// <summary>
/// Ends the run once, saves score and coins, and leaves the scene moving under AutoInput behind the
/// game-over panel; its buttons appear only through GameOverButtons.
/// </summary>
public void GameOver() {
    if (this.Status != UIStatus.Playing) {
        return;
    }
    this.StopSound();
    this.MenuSound(this.UISoundMenu);
    this.SaveScore(false);
    this.Status = UIStatus.GameOver;
    this.Updater = new UpdateDriver(this.AutoInput);
    this.UIOverScoreVal.text = this.Score.ToString("#,0");
    this.UIOverBestVal.text = this.BestScore.ToString("#,0");
    this.UIOverCoinsVal.text = this.Coins.ToString("#,0");
    this.UIOverTitle.text = Language.Text(79);
    //
    this.UICues.SetActive(false);
    this.HUD.FadeOut();
    this.BackgroundScn.Gray();
    this.UIGameOver.SetActive(true);
    //
    this.UIFreeCoins.SetActive(false);
    this.UIEarnCoins.SetActive(false);
    this.UIFacebookBtn.SetActive(false);  
    //
    this.GameOverAnim.Play("GameOverFadeIn");
    this.GameOverScreen = true;
}

/// <summary>
/// Shows the free-coins button with the minutes until the next claim; at the first stage, with a
/// span under 120 s, it shows 0 and delays the other buttons by 2 s.
/// </summary>
public void GameOverButtons() {
    this.MenuSound(this.UISoundMenu);
    //
    this.UIFreeCoins.SetActive(true);
    bool wait;
    CoinButton sw = this.UIFreeCoins.GetComponent<CoinButton>();
    if (this.FreeCoinSpan < 120) {
        sw.Set(0);
        wait = true;
    } else {
        // Example: span 300 s and 130 s played since the last claim give ceil(170 / 60) = 3
        // minutes.
        sw.Set( this.MinutesLeft(this.PlayTime - this.CoinTime, this.FreeCoinSpan) );
        wait = false;
    }
    this.Return = new GoBack(this.Menu);
    this.StartCoroutine( this.GameOverYieldControl(wait) );
}

/// <summary>
/// Freezes the run: input goes back to UIInput, the current speed is kept for Run, everything is
/// paused and PlayTime is saved; blk also blacks out the background.
/// </summary>
public void StopGame(bool blk = true) {
    this.Updater = new UpdateDriver(this.UIInput);
    this.PauseSpeed = this.RunnerSpeed;
    this.Player.Pause();
    //
    int i;
    for (i = 0; i < this.SceneLayerCount; ++i) {
        this.SceneLayer[i].Mute(true);
    }
    for (i = 0; i < this.ActorCount; ++i) {
        this.ActorList[i].Pause(true);
    }
    this.SetFileValue("PlayTime", this.PlayTime.ToString());
    if (blk) {
        this.BackgroundScn.Black();
    }
}   
    
/// <summary>
/// Rates the run with StarRate: 3 or more stars count as a pass and call LevelUp, fewer are treated
/// as game over with a reason text picked by the dg code.
/// </summary>
public void LevelCompleted() {
    if (this.Status != UIStatus.Playing) {
        return;
    }
    this.StopSound();
    this.MenuSound(this.UISoundMenu);
    this.SaveScore(false);

    int i;
    int stars = this.StarRate(out i);
    this.SetStars(this.UICompletedStar, stars);
    //
    if (stars > 2) {
        this.Status = UIStatus.LevelCompleted;
        if (stars == 5) {
            this.UICompletedText.text = Language.Text(121);
            this.UICompletedDescr.text = Language.Text(122);
            this.PerfectScoreCount++;
            this.SetFileValue("PerfectScoreCount", this.PerfectScoreCount.ToString());
        } else {
            this.UICompletedText.text = Language.Text(125);
            this.UICompletedDescr.text = Language.Text(126);
        }
        this.UICompletedHead.sprite = this.UICompletedHappy;
        //
        this.UIOverTitle.text = Language.Text(127);
        //
        this.LevelUp(stars);
    } else {
        this.Status = UIStatus.GameOver;
        this.UICompletedText.text = Language.Text(128);
        // dg 1 means no briefcase caught, 2 no crash but too little collected, and 3 to 5 a crash
        // with coins, briefcases or neither above half.
        switch (i) {
        case (1):
            this.UICompletedDescr.text = Language.Text(129);
            break;
        case (2):
            this.UICompletedDescr.text = Language.Text(195);
            break;
        case (3):
            this.UICompletedDescr.text = Language.Text(215);
            break;
        case (4):
            this.UICompletedDescr.text = Language.Text(216);
            break;
        case (5):
            this.UICompletedDescr.text = Language.Text(217);
            break;
        }
        this.UICompletedHead.sprite = this.UICompletedAngry;
        //
        this.UIOverTitle.text = Language.Text(79);
    }
    this.Return = new GoBack(this.LevelCompletedEnd);
    this.Updater = new UpdateDriver(this.AutoInput);
    this.HUD.FadeOut();
    this.BackgroundScn.Gray();
    this.UILevelCompleted.SetActive(true);
    //
}

/// <summary>
/// Escape target of the completion screens; routes to the end screen, the unlock notice or the
/// game-over panel.
/// </summary>
public void LevelCompletedEnd() {
    if (this.Updater == new UpdateDriver(this.AutoInput)) {
        this.StopGame(true);
    }

    this.UIOverScoreVal.text = this.Score.ToString("#,0");
    this.UIOverBestVal.text = this.BestScore.ToString("#,0");
    this.UIOverCoinsVal.text = this.Coins.ToString("#,0");
    this.UILevelCompleted.SetActive(false);
    this.UICycleCompleted.SetActive(false);
    //
    this.UIFreeCoins.SetActive(false);
    this.UIEarnCoins.SetActive(false);
    this.UIFacebookBtn.SetActive(false);
    //
    if (this.Status == UIStatus.GameCompleted) {
        this.UIEnd.SetActive(true);
    } else if (this.Status == UIStatus.LevelCompleted && this.GameLevel == this.UnlockedLevel) {
        this.LevelUnlocked();
    } else {
        this.UIGameOver.SetActive(true);
        //
        this.GameOverAnim.Play("GameOverPopIn");
        this.GameOverScreen = true;
        this.GameOverButtons();
    }
}

/// <summary>
/// Ends world 4 as a loss: status GameOver, score saved, and a description whose middle text
/// differs for levels 5 and 6.
/// </summary>
public void World04Completed() {
    if (this.Status != UIStatus.Playing) {
        return;
    }
    this.StopSound();
    this.MenuSound(this.UISoundMenu);
    this.Status = UIStatus.GameOver;
    this.SaveScore(false);
    
    string text = Language.Text(131);
    switch (this.GameLevel) {
    case (5):
        text = Language.Text(132);
        break;
    case (6):
        text = Language.Text(133);
        break;
    }
    this.UICompletedText.text = Language.Text(135);
    this.UICompletedDescr.text = Language.Text(136) + text + Language.Text(137);
    this.UICompletedHead.sprite = this.UICompletedAngry;
    //
    this.UIOverTitle.text = Language.Text(79);
    //
    this.Updater = new UpdateDriver(this.AutoInput);
    this.HUD.FadeOut();
    this.BackgroundScn.Gray();
    this.UILevelCompleted.SetActive(true);
    this.Return = new GoBack(this.LevelCompletedEnd);
}

/// <summary>
/// Ends a full pass through the worlds as a success: stars set, level text chosen, SuccessChacal
/// counted and saved with a skill gain, and LevelUp applied.
/// </summary>
public void CycleCompleted() {
    if (this.Status != UIStatus.Playing) {
        return;
    }
    this.StopSound();
    this.MenuSound(this.UISoundMenu);
    this.Status = UIStatus.LevelCompleted;
    this.Updater = new UpdateDriver(this.AutoInput);

    int i;
    int stars = this.StarRate(out i);
    this.SetStars(this.UICycleStar, stars);
    //
    switch (this.GameLevel) {
    case (3):
        this.UICycleCompletedVal.text = Language.Text(138);
        break;
    case (4):
        this.UICycleCompletedVal.text = Language.Text(140);
        break;
    case (5):
        this.UICycleCompletedVal.text = Language.Text(142);
        break;
    case (6):
        this.UICycleCompletedVal.text = Language.Text(144);
        break;
    case (7):
        // At level 7 the game is finished, which sends LevelCompletedEnd to the end screen.
        this.Status = UIStatus.GameCompleted;
        this.UICycleCompletedVal.text = Language.Text(146);
        break;
    }
    bool skeptic;
    this.UICycleCompletedHead.sprite = this.ChacalHead[this.ChacalPersonality(out skeptic)];
    //
    this.UIOverTitle.text = Language.Text(127);
    //
    this.SuccessChacal++;
    this.SaveScore(true);
    this.LevelUp(stars);
    //
    this.HUD.FadeOut();
    this.BackgroundScn.Gray();
    this.UICycleCompleted.SetActive(true);
    this.Return = new GoBack(this.LevelCompletedEnd);
}

/// <summary>
/// Names the level just unlocked, reading UnlockedLevel as already raised by LevelUp.
/// </summary>
public void LevelUnlocked() {
    this.MenuSound(this.UISoundMenu);
    //
    this.UILevelCompleted.SetActive(false);
    this.UICycleCompleted.SetActive(false);
    this.UILevelUnlocked.SetActive(true);
    //
    switch (this.UnlockedLevel) {
    case (1):
        this.UILevelUnlockedTxt.text = Language.Text(148);
        break;
    case (2):
        this.UILevelUnlockedTxt.text = Language.Text(149);
        break;
    case (3):
        this.UILevelUnlockedTxt.text = Language.Text(150);
        break;
    case (4):
        this.UILevelUnlockedTxt.text = Language.Text(151);
        break;
    case (5):
        this.UILevelUnlockedTxt.text = Language.Text(152);
        break;
    case (6):
        this.UILevelUnlockedTxt.text = Language.Text(153);
        break;
    case (7):
        this.UILevelUnlockedTxt.text = Language.Text(154);
        break;
    }
    this.Return = new GoBack(this.LevelUnlockedEnd);
}

/// <summary>
/// Continues to the game-over panel with its pop-in animation and buttons.
/// </summary>
public void LevelUnlockedEnd() {
    this.UILevelUnlocked.SetActive(false);
    this.UIGameOver.SetActive(true);
    //
    this.GameOverAnim.Play("GameOverPopIn");
    this.GameOverScreen = true;
    this.GameOverButtons();
}

/// <summary>
/// Closes the end screen and continues as after an unlock notice.
/// </summary>
public void GameEnd() {
    this.UIEnd.SetActive(false);
    this.LevelUnlockedEnd();
}
    
public void Audio() {
    this.SubMenu(this.UIAudio, Language.Text(155));
}

public void Gesture() {
    this.SubMenu(this.UIGesture, Language.Text(156));
}
    
/// <summary>
/// Builds a list of store items worth buying and, if there is any, shows it and returns true so
/// RestartGame waits; missing lives are counted against Lives plus stored tacos.
/// </summary>
public bool StoreAdvice() {
    string e;
    bool enchiladed;
    int i = this.Lives + this.StoreTacos;
    // Example: Lives 1 and no tacos leave 3 missing, which equals PlayerMaxLives - 1 and adds
    // enchilada and shield advice; with 1 or 2 missing that advice applies only above level 2.
    if (i < PlayerMaxLives) {
        i = PlayerMaxLives - i;
        if (i == 1) {
            e = Language.Text(191);
        } else {
            e = i + " " + Language.Text(107);
        }
        if (i == (PlayerMaxLives - 1)) {
            enchiladed = true;
        } else {
            enchiladed = this.GameLevel > 2;
        }
    } else {
        e = string.Empty;
        enchiladed = this.GameLevel > 2;
    }
    if (enchiladed && this.StoreEnchiladas == 0) {
        if (e != string.Empty) {
            e += "\n";
        }
        e += Language.Text(192);
    }
    if (enchiladed && this.StoreShields == 0) {
        if (e != string.Empty) {
            e += "\n";
        }
        e += Language.Text(193);
    }
    // Coin replacements are advised whenever none are stored.
    if (this.Store10Coins == 0) {
        if (e != string.Empty) {
            e += "\n";
        }
        e += Language.Text(194);
    }
    // IN CASE EVERYTHING IS JUST ALRIGHT
    if (e == string.Empty) {
        return false;
    }
    //
    this.BackgroundScn.Black();
    this.MenuSound(this.UISoundMenu);
    //
    this.Return = new GoBack(this.Menu);
    this.StoreAdviceDescrip.text = Language.Text(190) + e;
    this.UIStoreAdvice.SetActive(true);
    this.UIMenuBtn.SetActive(true);
    return true;
}

/// <summary>
/// Store screen, after freezing an autoplay scene; Buy appears only for a non-zero bill the coins
/// can cover.
/// </summary>
public void Store() {
    if (this.Updater == new UpdateDriver(this.AutoInput)) {
        this.StopGame(true);
    }
    this.SubMenu(this.UIStore, Language.Text(157));
    //
    this.UITitle.SetActive(false);
    this.UIStoreAdvice.SetActive(false);
    this.UIStoreBuy.SetActive(false);

    if (this.StoreBalance > 0) {
        this.StoreBuyBtn.SetActive(this.StoreBalance <= this.Coins);
        this.StoreClearBtn.SetActive(true);
    } else {
        this.StoreBuyBtn.SetActive(false);
        this.StoreClearBtn.SetActive(false);
    }
    this.UIGameOver.SetActive(false);
    this.UIPlayBtn.SetActive(true);
    this.StoreCoins.text = this.Coins.ToString("#,0");
    this.StoreSpending.text = this.StoreBalance.ToString("#,0");
    //
    if (this.StoreItem == null) {
        this.StoreItem = UIStore.GetComponentsInChildren<StoreFile>();
        this.StoreItem[0].Clear(this.StoreTacos);
        this.StoreItem[1].Clear(this.StoreLives);
        this.StoreItem[2].Clear(this.Store10Coins);
        this.StoreItem[3].Clear(this.StoreShields);
        this.StoreItem[4].Clear(this.StoreEnchiladas);
    } else {
        this.StoreItem[0].Set(this.StoreTacos);
        this.StoreItem[1].Set(this.StoreLives);
        this.StoreItem[2].Set(this.Store10Coins);
        this.StoreItem[3].Set(this.StoreShields);
        this.StoreItem[4].Set(this.StoreEnchiladas);
    }
}

/// <summary>
/// Called for each item change with a signed price; the bill turns red and Buy hides when it
/// exceeds Coins, and Clear hides once the bill is back at 0.
/// </summary>
public void StoreSpend(int prc, PowerUpType tp) {
    this.MenuSound(this.UISoundOption);
    //
    this.StoreBalance += prc;
    this.StoreSpending.text = this.StoreBalance.ToString("#,0");
    bool visibleReset = (this.StoreBalance != 0);
    bool visible;
    if (this.StoreBalance > this.Coins) {
        this.StoreSpending.color = new Color(0.78f, 0.25f, 0.25f);
        visible = false;
    } else {
        visible = visibleReset;
        this.StoreSpending.color = new Color(0.25f, 0.78f, 0.25f);
    }
    this.StoreBuyBtn.SetActive( visible );
    this.StoreClearBtn.SetActive( visibleReset );
    //
    // A +1 -OR- -1 FOR THIS PURCHASE
    int i;
    // The sign of prc decides whether the picked count goes up or down.
    if (prc > 0) {
        i = +1;
    } else {
        i = -1;
    }
    switch (tp) {
    case (PowerUpType.Taco):
        this.BuyTacos += i;
        break;
    case (PowerUpType.Life):
        this.BuyLives += i;
        break;
    case (PowerUpType.CoinReplace):
        this.Buy10Coins += i;
        break;
    case (PowerUpType.Shield):
        this.BuyShields += i;
        break;
    case (PowerUpType.Enchilada):
        this.BuyEnchiladas += i;
        break;
    }
}
    
/// <summary>
/// Confirmation page listing picked counts and the bill; Escape goes back to the store.
/// </summary>
public void StoreBuy() {
    this.MenuSound(this.UISoundMenu);
    //
    this.Return = new GoBack(this.Store);
    this.UIStore.SetActive(false);
    this.UIMenuBtn.SetActive(false);
    this.UIStoreBuy.SetActive(true);
    this.UIPlayBtn.SetActive(false);
    //
    this.StoreBuyTacos.text = this.BuyTacos.ToString("#,0");
    this.StoreBuyLives.text = this.BuyLives.ToString("#,0");
    this.StoreBuy10Coins.text = this.Buy10Coins.ToString("#,0");
    this.StoreBuyShields.text = this.BuyShields.ToString("#,0");
    this.StoreBuyEnchiladas.text = this.BuyEnchiladas.ToString("#,0");
    this.StoreBuyBill.text = this.StoreBalance.ToString("#,0") + Language.Text(158);
}

/// <summary>
/// Commits the picked items to stock, pays the bill from Coins, saves every balance, then empties
/// the cart and reopens the store.
/// </summary>
public void StoreBuyOk() {
    // ELEMENTS BOUGHT
    this.StoreTacos += this.BuyTacos;
    this.StoreLives += this.BuyLives;
    this.Store10Coins += this.Buy10Coins;
    this.StoreShields += this.BuyShields;
    this.StoreEnchiladas += this.BuyEnchiladas;
    //
    this.Coins -= this.StoreBalance;
    //
    // STORING NEW BALANCES
    this.SetFileValue("StoreTacos", this.StoreTacos.ToString());
    this.SetFileValue("StoreLives", this.StoreLives.ToString());
    this.SetFileValue("Store10Coins", this.Store10Coins.ToString());
    this.SetFileValue("StoreShields", this.StoreShields.ToString());
    this.SetFileValue("StoreEnchiladas", this.StoreEnchiladas.ToString());
    this.SetFileValue("Coins", this.Coins.ToString());
    //
    this.UIStoreBuy.SetActive(false);
    this.UITitle.SetActive(true);
    this.UIPlayBtn.SetActive(true);
    this.StoreClear();
    this.Store();
}

/// <summary>
/// Empties the cart and resets the widgets to current stock; StoreItem must already be filled,
/// which Store does on its first call.
/// </summary>
public void StoreClear() {
    this.MenuSound(this.UISoundOption);
    //
    this.BuyTacos = 0;
    this.BuyLives = 0;
    this.Buy10Coins = 0;
    this.BuyShields = 0;
    this.BuyEnchiladas = 0;
    this.StoreBalance = 0;
    //
    this.StoreItem[0].Clear(this.StoreTacos);
    this.StoreItem[1].Clear(this.StoreLives);
    this.StoreItem[2].Clear(this.Store10Coins);
    this.StoreItem[3].Clear(this.StoreShields);
    this.StoreItem[4].Clear(this.StoreEnchiladas);
    //
    this.StoreBuyBtn.SetActive(false);
    this.StoreClearBtn.SetActive(false);
    //
    this.StoreSpending.text = "0";
    this.StoreSpending.color = new Color(0.25f, 0.78f, 0.25f);
}

/// <summary>
/// Statistics page filled from the loaded totals; Escape returns to the menu through SubMenu.
/// </summary>
public void Statistics() {
    this.UIBestScoreVal.text = this.BestScore.ToString("#,0");
    //
    if (this.SuccessTimes > 0) {
        this.UIAverageScoreVal.text = (this.GlobalScore / this.SuccessTimes).ToString("#,0");
    }
    //
    this.UIGlobalScoreVal.text = this.GlobalScore.ToString("#,0");
    this.UIExperienceVal.text = this.SkillLevel.ToString("#,0");
    this.UIChacalsVal.text = this.SuccessChacal.ToString("#,0");
    //
    this.UIVersionIDVal.text = Application.version;
    //
    this.UIStatsStore.SetActive(false);
    this.SubMenu(this.UIStatistics, Language.Text(159));
}
    
/// <summary>
/// Inventory page; the lives figure adds the lives held to those in store.
/// </summary>
public void StatsStore() {
    //
    this.MenuSound(this.UISoundMenu);
    //
    this.Return = new GoBack(this.Statistics); 
    this.Title.text = Language.Text(160);
    //
    this.UIStatistics.SetActive(false);
    this.UIStatsStore.SetActive(true);
    this.UIMenuBtn.SetActive(false);
    //
    this.UICoinsVal.text = this.Coins.ToString("#,0");    
    this.UILives.text = (this.Lives + this.StoreLives).ToString("#,0");
    this.UITacos.text = this.StoreTacos.ToString("#,0");
    this.UI10Pesos.text = this.Store10Coins.ToString("#,0");
    this.UIShields.text = this.StoreShields.ToString("#,0");
    this.UIEnchiladas.text = this.StoreEnchiladas.ToString("#,0");
}

/// <summary>
/// From the menu, Escape returns there; on first play there is no way back until Ok.
/// </summary>
public void HowToPlay(bool menu) {
    this.MenuSound(this.UISoundMenu);
    //
    this.HowToPlayStep = 0;
    if (menu) {
        this.Return = new GoBack(this.Menu);
    } else {
        this.Return = null;
    }
    //
    this.UITitle.SetActive(false);
    this.UIHomeBtn.SetActive(false);  // HOME BUTTON
    this.UIHowToPlay.SetActive(true);
    this.UIMenu.SetActive(false);
    //
    this.UIMenuBtn.SetActive(false);
    this.UIRewindBtn.SetActive(false);
    this.UIPlayBtn.SetActive(false);
    this.UIOkBtn.SetActive(false);  // OKAY BUTTON
}

/// <summary>
/// Shows Ok; when opened from the menu, the Menu button is offered too.
/// </summary>
public void HowToPlay2() {
    //
    this.UIOkBtn.SetActive(true);
    if (this.Return == new GoBack(this.Menu)) {
        this.UIMenuBtn.SetActive(true);
        this.UIOkBtn.SetActive(true);
    }
}
    
/// <summary>
/// The first press swaps slide 2 for the chosen gesture's slide; the second returns to the menu or,
/// on first play, goes to level setup through PrepareGame.
/// </summary>
public void HowToPlayOk() {
    if (this.HowToPlayStep == 0) {
        this.UIHTPSlide2.SetActive(false);
        this.ShowSlide.SetActive(true);
        HowToPlayStep++;
        this.MenuSound(this.UISoundMenu);
        return;
    }
    //
    if (this.Return == new GoBack(this.Menu)) {
        this.ShowSlide.SetActive(false);
        this.UIOkBtn.SetActive(false);
        this.Menu();
        return;
    }    
    //
    this.MenuSound(this.UISoundMenu);
    this.UIHowToPlay.SetActive(false);
    //
    this.UIOkBtn.SetActive(false);
    this.PrepareGame();
}

public void Credits() {
    this.MenuSound(this.UISoundMenu);
    //
    this.UITitle.SetActive(false);
    this.UIMenu.SetActive(false);
    this.UICredits.SetActive(true);
    this.UIMenuBtn.SetActive(true);
    this.UIHomeBtn.SetActive(false);
    this.UIRewindBtn.SetActive(false);
}

/// <summary>
/// Flips music, stops or restarts the themes and saves the choice as a marker string.
/// </summary>
public void ToggleMusic() {
    this.MuteMusic = !(this.MuteMusic);
    if (this.MuteMusic) {
        this.StopMusic();
        this.UIMusicValue.text = Language.Text(33);
        this.SetFileValue("MuteMusic", "*mute*");
    } else {
        this.PlayMusic();
        this.UIMusicValue.text = Language.Text(32);
        this.SetFileValue("MuteMusic", "*play*");
    }
    this.MenuSound(this.UISoundOption);
}

/// <summary>
/// Changes PauseMute, the player's effects setting, which Run later copies into Mute; the UI source
/// is muted at once.
/// </summary>
public void ToggleSound() {
    this.PauseMute = !(this.PauseMute);
    if (this.PauseMute) {
        this.UISound.mute = true;
        this.UISoundFxValue.text = Language.Text(33);
        this.SetFileValue("MuteSound", "*mute*");
    } else {
        this.UISound.mute = false;
        this.UISoundFxValue.text = Language.Text(32);
        this.SetFileValue("MuteSound", "*play*");
    }
    this.MenuSound(this.UISoundOption);
}

// SET USER INPUT GESTURE MODE
public void TapGesture() {
    this.SelectGesture(this.UITapOpt, this.UIHTPSlide3Tap, 1);
}

public void SwipeGesture() {
    this.SelectGesture(this.UISwipeOpt, this.UIHTPSlide3Swp, 2);
}

/// <summary>
/// Button mode shows the tap slide in How To Play.
/// </summary>
public void ButtonGesture() {
    this.SelectGesture(this.UIButtonOpt, this.UIHTPSlide3Tap, 0);
}

/// <summary>
/// Saves the chosen 0-based level and goes to its title card.
/// </summary>
public void SelectLevel(int l) {
    this.MenuSound(this.UISoundMenu);
    this.GameLevel = l;
    this.SetFileValue("GameLevel", this.GameLevel.ToString());
    this.UISelectLevel.SetActive(false);
    this.UIMenuBtn.SetActive(false);
    this.PrepareGame();
}

/// <summary>
/// Reparents the hint to rect and pins it near that rect's top-right corner, 50 left and 32 down.
/// </summary>
public void ShowTouchMe(RectTransform rect) {
    this.TouchMe.SetActive(true);
    Vector2 a = new Vector2(1f, 1f);
    this.TouchMe.transform.SetParent(rect);
    this.TouchMeTr.anchorMin = a;
    this.TouchMeTr.anchorMax = a;
    this.TouchMeTr.anchoredPosition = new Vector2(-50f, -32f);
}

public void HideTouchMe() {
    this.TouchMe.SetActive(false);
}

/// <summary>
/// Pays FreeCoins, restarts the waiting time from the current PlayTime and moves to the next stage,
/// all saved; Escape returns through GetFreeCoinsEnd.
/// </summary>
public void GetFreeCoins() {
    // Cleared first so a pending GameOverYieldControl does not show buttons over the present
    // screen.
    this.GameOverScreen = false;
    this.MenuSound(this.UISoundMenu);
    this.Return = new GoBack(this.GetFreeCoinsEnd);
    //
    if (this.Updater == new UpdateDriver(this.AutoInput)) {
        this.StopGame(true);
    }
    this.UIPresntCoins.text = Language.Text(167) + this.FreeCoins.ToString("#,0") + Language.Text(168);
    this.Coins += this.FreeCoins;
    this.CoinTime = this.PlayTime;
    this.FreeCoinsParams();
    this.SetFileValue("PlayTime", this.PlayTime.ToString());
    this.SetFileValue("CoinTime", this.CoinTime.ToString());
    this.SetFileValue("FreeCoinSpan", this.FreeCoinSpan.ToString());
    this.SetFileValue("Coins", this.Coins.ToString());
    //
    this.UIGameOver.SetActive(false);
    this.UIPresent.SetActive(true);
    this.UIMenuBtn.SetActive(false);
    this.UIPlayBtn.SetActive(false);
}

public void GetFreeCoinsEnd() {
    this.UIPresent.SetActive(false);
    this.UIGameOver.SetActive(true);
    this.UIOverCoinsVal.text = this.Coins.ToString("#,0");
    //
    this.GameOverAnim.Play("GameOverPopIn");
    this.GameOverScreen = true;
    this.GameOverButtons();
}

/// <summary>
/// Opens the sharing panel with its share button hidden and Escape disabled.
/// </summary>
public void FacebookConnect() {
    //
    this.Return = null;
    if (this.Updater == new UpdateDriver(this.AutoInput)) {
        this.StopGame(true);
    }
    this.UIGameOver.SetActive(false);
    this.UIFacebook.SetActive(true);
    this.UIMenuBtn.SetActive(false);
    this.UIPlayBtn.SetActive(false);
    //
    this.UIFBShare.SetActive(false);
}

/// <summary>
/// Applies what a caught or passed actor gives; power-ups change lives, immortality or shield and
/// rise away through CatchPower, every other type adds a.Reward to the score, and non-enemies also
/// fly off through CatchCoin.
/// </summary>
public void Reward(Actor a) {
    //
    if (this.Status != UIStatus.Playing) {
        return;
    }
    //
    switch (a.Type) {
    case (ActorType.ExtraLife):
        // Power-ups are counted with coins, so they help the coin star in StarRate.
        this.CntCoinCatched++;
        this.Lives++;
        this.Crash(false, false);
        this.StartCoroutine( this.CatchPower(a) );
        break;
    case (ActorType.Immortality):
        this.CntCoinCatched++;
        // Immortality refills lives and makes the runner immortal for 5; the shield below gives
        // ImmortalitySpan * 5 = 20.
        this.Lives = PlayerMaxLives;
        this.Immortal(true);
        this.Player.MakeImmortal(5);
        this.StartCoroutine( this.CatchPower(a) );
        break;
    case (ActorType.Shield):
        this.CntCoinCatched++;
        this.Shielded = true;
        this.UIShield.SetActive(true);
        this.Immortal(true);
        this.Player.MakeImmortal(ImmortalitySpan * 5);
        this.StartCoroutine( this.CatchPower(a) );
        break;
    default:
        if (a.Type != ActorType.Enemy) {
            if (a.Type == ActorType.Briefcase) {
                this.CntBrfcCatched++;
            } else {
                this.CntCoinCatched++;
            }
            this.StartCoroutine(this.CatchCoin(a));
        }
        this.Score += a.Reward;
        this.UIScore.text = this.Score.ToString("#,0");
        break;
    }
}

/// <summary>
/// Swaps the icons of the lives held to the extra or normal sprite, the first icon even with no
/// lives; the shield icon follows only while Shielded.
/// </summary>
public void Immortal(bool im) {
    if (im == true) {
        this.UILife[0].sprite = this.sLifeExtra;
        if (this.Lives > 1) {
            this.UILife[1].sprite = this.sLifeExtra;
        }
        if (this.Lives > 2) {
            this.UILife[2].sprite = this.sLifeExtra;
        }
        if (this.Lives > 3) {
            this.UILife[3].sprite = this.sLifeExtra;
        }
        //
        if (this.Shielded == true) {
            this.UIShield.SetActive(true);
        }
        return;
    }
    this.UILife[0].sprite = this.sLifeOn;
    if (this.Lives > 1) {
        this.UILife[1].sprite = this.sLifeOn;
    }
    if (this.Lives > 2) {
        this.UILife[2].sprite = this.sLifeOn;
    }
    if (this.Lives > 3) {
        this.UILife[3].sprite = this.sLifeOn;
    }
    //
    if (this.Shielded == true) {
        this.UIShield.SetActive(false);
    }
}

/// <summary>
/// Restores normal life icons and hides the shield before dropping it.
/// </summary>
public void EndImmortal() {
    this.Immortal(false);
    this.Shielded = false;
}

/// <summary>
/// dmg registers a hit: a scene flash while Playing, a counted crash, and unless the runner is
/// immortal, paused actors and a lost life, or game over on the last one; im skips the HUD refresh,
/// and 0 or more than 3 lives light all four icons.
/// </summary>
public void Crash(bool dmg, bool im) {
    if (dmg == true) {
        if (this.Status == UIStatus.Playing) {
            this.BackgroundScn.Crash();
        }
        this.CntActorCrashes++;
        if (this.Player.Immortal == false) {
            // Actors stay paused until RecoverFromCrash resumes them.
            for (int i = 0; i < this.ActorCount; ++i) {
                this.ActorList[i].Pause(false);
            }
            if (this.Lives == 1) {
                this.GameOver();
                return;
            }
            this.Lives--;
        }
    }

    if (im == true) {
        return;
    }
    switch (this.Lives) {
        case (1):
            this.UILife[0].sprite = this.sLifeOn;
            this.UILife[1].sprite = this.sLifeOff;
            this.UILife[2].sprite = this.sLifeOff;
            this.UILife[3].sprite = this.sLifeOff;
            break;
        case (2):
            this.UILife[0].sprite = this.sLifeOn;
            this.UILife[1].sprite = this.sLifeOn;
            this.UILife[2].sprite = this.sLifeOff;
            this.UILife[3].sprite = this.sLifeOff;
            break;
        case (3):
            this.UILife[0].sprite = this.sLifeOn;
            this.UILife[1].sprite = this.sLifeOn;
            this.UILife[2].sprite = this.sLifeOn;
            this.UILife[3].sprite = this.sLifeOff;
            break;
        default:
            this.UILife[0].sprite = this.sLifeOn;
            this.UILife[1].sprite = this.sLifeOn;
            this.UILife[2].sprite = this.sLifeOn;
            this.UILife[3].sprite = this.sLifeOn;
            break;
    }
}

// RESUMES THE ACTORS PAUSED BY A CRASH
public void RecoverFromCrash() {
    for (int i = 0; i < this.ActorCount; i++) {
        this.ActorList[i].Resume(this.Mute);
    }
}

/// <summary>
/// Recovery coroutine: finds the scoring enemy nearest ahead of or overlapping the runner's right
/// edge, runs until it has passed or, with none, until the next world step, then stops and calls
/// DrawnRecover at a height that includes that enemy's Top.
/// </summary>
public IEnumerator FindClosestEnemy(int id) {
    Actor closest = null;
    float pl = Runner.PlayerX + Runner.PlayerRight;
    // Enemies count as ahead only with a left edge below 10; the screen's right edge is at 5.
    float cb = 10f;
    int i = 0;
    while (i < this.ActorCount) {
        Actor e = this.ActorList[i];
        if (e.Type == ActorType.Enemy && e.Score == true) {
            float rp = e.LeftBorder();
            if (rp >= pl) {
                if (rp < cb) {
                    closest = e;
                    cb = rp;
                }
            } else if (e.RightBorder() > pl) {
                closest = e;
            }
        }
        i++;
    }
    this.RunnerSpeed = RunnerSpeedRunning;
    float yOccurs;
    if (closest == null) {
        int step = this.WorldStep;
        // Both waits stop early when a restart changes GameId, and nothing more is done then.
        while (id == this.GameId && step == this.WorldStep) {
            yield return null;
        }
        yOccurs = 0f;
    } else {
        // The wait ends once the enemy's left edge is behind this point left of the runner.
        pl = Runner.PlayerX - Runner.PlayerLeft - Runner.PlayerRight;
        while (id == this.GameId && closest.LeftBorder() > pl) {
            yield return null;
        }
        yOccurs = closest.Top;
    }
    if (id == this.GameId) {
        this.RunnerSpeed = RunnerSpeedStoped;
        this.Player.DrawnRecover(-this.yBorder + Runner.PlayerY + yOccurs);
    }
    yield return null;
}

public void SetRunnerSpeed(RunSpeed s) {
    switch (s) {
    case (RunSpeed.Stop):
        this.RunnerSpeed = RunnerSpeedStoped;
        break;
    case (RunSpeed.Walk):
        this.RunnerSpeed = RunnerSpeedWalking;
        break;
    case (RunSpeed.Run):
        this.RunnerSpeed = RunnerSpeedRunning;
        break;
    }
}

/// <summary>
/// Stops scrolling, lets the runner play its capture and disables the given colliders.
/// </summary>
public void ChacalCaptured(Collider2D[] co) {
    this.RunnerSpeed = RunnerSpeedStoped;
    this.Player.GetChacal();
    this.EnableCollider(co, false);
}

public void EnableCollider(Collider2D[] co, bool sw) {
    if (co == null) {
        return;
    }
    int cnt = co.Length;
    for (int i = 0; i < cnt; ++i) {
        co[i].enabled = sw;
    }
}

public Runner GetPlayer() {
    return this.Player;
}

/// <summary>
/// World 1 step handler: step 1 sets up and spawns, at WorldStepMax spawning stops, and three steps
/// later level 0 completes while other levels hand over to world 2 through EndWorld01.
/// </summary>
public void World01() {
    this.WorldStep++;
    if (this.WorldStep == 1) {
        this.WorldReenter = false;
        this.EnemyCount = this.W01Enemy.Length;
        if (this.GameLevel == 0) {
            this.WorldStepMax = 35;
        } else {
            // Faster levels get more steps: timeScale 1.1 gives 47 and 1.6 gives 68.
            this.WorldStepMax = (int)(Time.timeScale * 43f);
        }
        this.SpawnY = -this.yBorder + 0.76f;
        this.SpawnActor = new ActorSpawner(this.Actor01);
        this.SpawnActor();
    } else if (this.WorldStep == this.WorldStepMax) {
        this.WorldChanging = true;
    } else if (this.WorldStep == this.WorldStepMax + 3) {
        if (this.GameLevel == 0) {
            this.LevelCompleted();
        } else {
            this.Player.Disable();
            this.SyncScene(GameSignal.EndWorld01);
        }
    }
}

/// <summary>
/// World 2 step handler with a length by level; at WorldStepMax spawning stops, and the next steps
/// send EndWorld02, disable the runner for BeginExitWorld02 and send EndExitWorld02, with level 1
/// completing just before that last signal.
/// </summary>
public void World02() {
    this.WorldStep++;
    if (this.WorldStep == 1) {
        switch (this.GameLevel) {
        case (1):
            this.WorldStepMax = 41;
            break;
        case (4):
            this.WorldStepMax = 49;
            break;
        case (5):
            this.WorldStepMax = 57;
            break;
        case (6):
            this.WorldStepMax = 65;
            break;
        case (7):
            this.WorldStepMax = 73;
            break;
        }
        // On a restart inside world 2, the transition from world 1 is replayed through EndWorld01
        // instead of spawning.
        if (this.WorldReenter == true) {
            this.WorldReenter = false;
            this.Player.Disable();
            this.SyncScene( GameSignal.EndWorld01 );
            return;
        }
        this.ActorStep = 0;
        // World 2 spawns one TargetHeight below the lower screen edge.
        this.SpawnY = -this.TargetHeight - this.yBorder + 0.11f;
        this.SpawnActor = new ActorSpawner(this.Actor02);
        this.EnemyCount = this.W02Enemy.Length;
        if (this.Status == UIStatus.Playing) {
            this.World = new BackgroundChange(this.World02);
        }
        this.SpawnActor();
        this.StartCoroutine(this.FadeMusic(this.MainTheme[2]));
    } else if (this.WorldStep == this.WorldStepMax) {
        this.WorldChanging = true;
    } else if (this.WorldStep == this.WorldStepMax + 2) {
        this.SyncScene(GameSignal.EndWorld02);
    } else if (this.WorldStep == this.WorldStepMax + 3) {
        this.Player.Disable();
        this.SyncScene(GameSignal.BeginExitWorld02);
    } else if (this.WorldStep == this.WorldStepMax + 4) {
        if (this.GameLevel == 1) {
            this.LevelCompleted();
        }
        this.SyncScene(GameSignal.EndExitWorld02);
    }
}

/// <summary>
/// World 3 step handler of length timeScale * 34; at the end it waits for a fitting gap, then
/// restarts world 3 or, above level 2 with at least 3 stars, moves on to world 4.
/// </summary>
public void World03() {
    this.WorldStep++;
    if (this.WorldStep == 1) {
        this.WorldStepMax = (int)(Time.timeScale * 34f);
        if (this.WorldReenter == true) {
            this.WorldReenter = false;
            this.SyncScene(GameSignal.SetWorld03);
            return;
        }
        this.ActorStep = 0;
        this.SpawnY = -this.yBorder + 0.76f;
        this.SpawnActor = new ActorSpawner( this.Actor03 );
        this.EnemyCount = this.W03Enemy.Length;
        if (this.Status == UIStatus.Playing) {
            this.World = new BackgroundChange( this.World03 );
        }
        this.SpawnActor();
        this.StartCoroutine( this.FadeMusic(this.MainTheme[3]) );
    } else if (this.WorldStep == this.WorldStepMax) {
        int last = this.ActorCount - 1;
        float x1 = 0f;
        for (int i = last; i >= 0; --i) {
            if (this.ActorList[i].Type == ActorType.Enemy) {
                x1 = this.ActorList[i].RightBorder();
                break;
            }
        }
        // The last enemy's right edge must lie between 6.5 and 9, just off screen; otherwise the
        // step is undone and tried again next step.
        if (x1 < 6.5 || x1 > 9f) {
            this.WorldStep--;   // TRY AGAIN ON NEXT STEP
            return;
        }
        this.WorldChanging = true;
        int dg;
        if (this.GameLevel == 2 || this.StarRate(out dg) < 3) {
            this.SyncScene(GameSignal.ResetWorld03);
        } else {
            // World 4 counts its steps from 0.
            this.WorldStep = 0;
            this.SyncScene(GameSignal.BeginWorld04);
        }
    } else if (this.WorldStep == this.WorldStepMax + 3) {
        this.LevelCompleted();
    }
}

/// <summary>
/// World 4 step handler: a distance countdown of 5 m per step, green, then yellow under 105 m and
/// red at 50 m or less; spawning and music begin on step 3.
/// </summary>
public void World04() {
    this.WorldStep++;
    switch (this.WorldStep) {
    case (1):
        this.UIBriefcase.SetActive(false);
        if (this.GameLevel == 3) {
            this.WorldStepMax = 83;
        } else {
            this.WorldStepMax = 63;
        }
        // Level 3 starts at 83 * 5 = 415 m and other levels at 63 * 5 = 315 m; step 1 already
        // takes 5 off.
        this.Meters = this.WorldStepMax * 5;
        this.MetersDsp.color = new Color(0f, 1f, 0f);
        this.SpawnY = -this.yBorder + 0.76f;
        this.SpawnActor = new ActorSpawner(this.Actor04);
        this.EnemyCount = this.W04Enemy.Length;
        if (this.WorldReenter == true) {
            this.WorldReenter = false;
            this.SyncScene(GameSignal.BeginWorld04);
        }
        break;
    case (3):
        this.UIMeters.SetActive(true);
        this.WorldChanging = false;
        if (this.Status == UIStatus.Playing) {
            this.World = new BackgroundChange(this.World04);
        }
        this.SpawnActor();
        this.StartCoroutine( this.FadeMusic(this.MainTheme[1]) );
        break;
    }
    // The countdown stops at 5 m rather than reaching 0.
    if (this.Meters > 5) {
        this.Meters -= 5;
    }
    if (this.Meters < 105) {
        if (this.Meters > 50) {
            this.MetersDsp.color = new Color(1f, 1f, 0f);
        } else {
            this.MetersDsp.color = new Color(1f, 0f, 0f);
        }
    }
    this.MetersDsp.text = this.Meters.ToString("#,0") + "m";
}

/// <summary>
/// Ends a world transition so spawning resumes and the next world handler starts again at step 1.
/// </summary>
public void WorldChanged() {
    this.WorldChanging = false;
    this.WorldStep = 0;
}

public void SyncScene(GameSignal s) {
    for (int i = 0; i < this.SceneLayerCount; ++i) {
        this.SceneLayer[i].Syncronize(s);
    }
}

/// <summary>
/// Head sprite index for the cycle screen plus flag b by level: levels 3 and 7 give 0 with b true,
/// levels 5 and 6 give 1 and 2, others 0.
/// </summary>
public int ChacalPersonality(out bool b) {
    switch (this.GameLevel) {
    case (3):
        b = true;
        return 0;
    case (5):
        b = false;
        return 1;
    case (6):
        b = false;
        return 2;
    case (7):
        b = true;
        return 0;
    default:
        b = false;
        return 0;
    }
}

/// <summary>
/// Places an enemy at exactly (x, y) in Pool with no spacing rule and counts it as live.
/// </summary>
public Actor SpawnEnemyRaw(GameObject pf, float x, float y) {
    Actor enemy = pf.GetComponent<Actor>();
    enemy.Prepare(this.Pool, x, y, 0f);
    this.ActorList[this.ActorCount++] = enemy;
    this.Enemies++;
    return enemy;
}

public bool PlayerRunning() {
    return (this.RunnerSpeed == RunnerSpeedRunning);
}

/// <summary>
/// Returns the backing array itself; only the first ct entries are live.
/// </summary>
public Actor[] PlayingActors(out int ct) {
    ct = this.ActorCount;
    return this.ActorList;
}

public bool EndOfTheWorld() {
    return (this.WorldStep >= this.WorldStepMax);
}

public void SysResetVote() {
    this.SysResetVotes++;
}

/// <summary>
/// Acts only before any game starts and after exactly seven votes: deletes every PlayerPrefs entry
/// and quits.
/// </summary>
public void SysReset() {
    if (this.Status == UIStatus.Awaken && this.SysResetVotes == 7) {
        PlayerPrefs.DeleteAll();
        Application.Quit();
    }
}

/// <summary>
/// No surprise while one is out, while Supply is 0 or just reloaded, at full lives, while restores
/// are barred or when shielded; otherwise a 1 in WorldStepMax chance per call.
/// </summary>
public bool CanSpawnSurprise() {
    if (this.Surprise == true || this.Supply == 0 || this.Supply == SupplySpan || this.Lives == PlayerMaxLives || this.LifeRestoreAllowed == false
        || this.Shielded == true) {
        return false;
    }
    return UnityEngine.Random.Range(0, this.WorldStepMax) == 0;
}

public void SurpriseSpawned() {
    this.Surprise = true;
    this.Supply = SupplySpan;
}

/// <summary>
/// Roll 0 gives Immortality at one life, roll 1 gives a shield or a life when shielded, and
/// anything else gives a shield at full lives or else an extra life.
/// </summary>
public ActorType SurpriseType() {
    int i = UnityEngine.Random.Range(0, 3);
    switch (i) {
    case (0):
        if (this.Lives == 1) {
            return ActorType.Immortality;
        }
        break;
    case (1):
        if (this.Shielded) { 
            return ActorType.ExtraLife;
        } else {
            return ActorType.Shield;
        }
    }
    if (this.Lives == PlayerMaxLives) {
        return ActorType.Shield;
    }
    return ActorType.ExtraLife;
}

/// <summary>
/// Spawn counters for StarRate; every type other than enemy and briefcase counts as a coin.
/// </summary>
public void ItemSpawned(ActorType at) {
    switch (at) {
    case (ActorType.Enemy):
        this.CntActorSpawned++;
        break;
    case (ActorType.Briefcase):
        this.CntBrfcSpawned++;
        break;
    default:
        this.CntCoinSpawned++;
        break;
    }
}

/// <summary>
/// Sizes the world to the screen, caches components and prepares layers, player and actors; the
/// profile is loaded later in DayNightEffect.
/// </summary>
private void Awake() {
    this.UIWidth = Screen.width;
    this.UIHeight = Screen.height;
    // Example: 1920 x 1080 gives aspect 1.78, TargetHeight 5.625 and yBorder 2.8125.
    float wdh = this.UIWidth / this.UIHeight;
    this.TargetHeight = Game.TargetWidth / wdh;
    this.yBorder = this.TargetHeight / 2f;
    this.Cam = Camera.main;
    this.Cam.orthographicSize = this.yBorder;
    this.TouchMeTr = this.TouchMe.GetComponent<RectTransform>();
    this.MainTheme = this.GetComponents<AudioSource>();
    this.Title = this.UITitle.GetComponent<Text>();
    this.BackgroundScn = this.UIBackground.GetComponent<BackgroundUI>();
    this.GameOverAnim = this.UIGameOver.GetComponent<Animator>();
    this.HUD = this.UIHUD.GetComponent<HUD>();
    this.MetersDsp = this.UIMeters.GetComponent<Text>();
    this.Status = UIStatus.Awaken;
    this.Video = this.MovieScreen.GetComponent<DesktopVideo>();
    this.MovieScreen.transform.localScale = new Vector3(Game.TargetWidth, this.TargetHeight, 1f);
    this.Updater = new UpdateDriver(this.UIInput);
    this.SceneLayerCount = this.BackgroundLayer.Length;
    this.SceneLayer = new Background[this.SceneLayerCount];

    this.ActorList = new Actor[MaxActorCount];
    Game.Instance = this;

    this.HUD.Prepare(this);
    Background.Prepare(this);

    // SCENE LAYERS INIT
    for (int i = 0; i < this.SceneLayerCount; ++i) {
        this.SceneLayer[i] = this.BackgroundLayer[i].GetComponent<Background>();
        this.SceneLayer[i].Build();
    }
    // PLAYER & ACTORS
    this.Player = this.PlayerPrefab.GetComponent<Runner>();
    this.Player.Prepare(this);
    Actor.Prepare(this, this.Player);
    CrashShow.Prepare(this.yBorder);
    DynamitePool.Prepare(this);
    this.StartCoroutine(this.DayNightEffect());
}

private void Update() {
    this.Updater();
}

private void Quit() {
    Application.Quit();
}

/// <summary>
/// Needs LevelStars loaded and eight star rows of five images each.
/// </summary>
private void SetLevelStars() {
    this.SetStars(this.StarsLevel1, this.LevelStars[0]);
    this.SetStars(this.StarsLevel2, this.LevelStars[1]);
    this.SetStars(this.StarsLevel3, this.LevelStars[2]);
    this.SetStars(this.StarsLevel4, this.LevelStars[3]);
    this.SetStars(this.StarsLevel5, this.LevelStars[4]);
    this.SetStars(this.StarsLevel6, this.LevelStars[5]);
    this.SetStars(this.StarsLevel7, this.LevelStars[6]);
    this.SetStars(this.StarsLevel8, this.LevelStars[7]);
}

/// <summary>
/// Loads the profile, then drives the day/night sky and the PlayTime clock for the rest of the
/// session.
/// </summary>
private IEnumerator DayNightEffect() {
    WaitForSeconds W = new WaitForSeconds(SecondsPerTick);
    
    // The key and IV must exist before the first GetFileValue, since Encrypt and Decrypt use them.
    this.IV = Encoding.ASCII.GetBytes("IV_PLACEHOLDER16");
    Rfc2898DeriveBytes pwd = new Rfc2898DeriveBytes("PASSWORD_PLACEHOLDER", this.IV);
    this.KB = pwd.GetBytes(32);
    
    // One frame is yielded before the profile is touched.
    yield return null;
    if (Application.genuineCheckAvailable && !Application.genuine) {
        this.Status = UIStatus.Playing;
    }
    
    // NEW USER ASSIGNMENT
    bool unboxed = false;
    // A first launch is recognised by the missing marker value; starting stock is then written and
    // the unbox screen is shown instead of the splash.
    if (this.GetFileValue("Unboxed") != "Jack") {
        this.SetFileValue("Lives", PlayerMaxLives.ToString());
        this.SetFileValue("Coins", "0");
    
        this.SetFileValue("StoreTacos", "3");
        this.SetFileValue("StoreLives", "0");
        this.SetFileValue("Store10Coins", "3");
        this.SetFileValue("StoreEnchiladas", "1");
        this.SetFileValue("StoreShields", "1");
    
        // 60 is no stage of FreeCoinsParams, so the call after loading maps it to the first stage:
        // span 1 with 10 coins.
        this.SetFileValue("FreeCoinSpan", "60");
    
        this.SetFileValue("Unboxed", "Jack");
        
        unboxed = true;
    }
    // LOAD PREFERENCES
    this.LevelStars = new int[8];
    for (int i = 0; i < 8; i++) {
        this.LevelStars[i] = this.Int( this.GetFileValue("Stars" + i.ToString()) );
    }
    this.SetLevelStars();
    
    this.BestScore = this.Int( this.GetFileValue("BestScore") );
    this.GlobalScore = this.Int( this.GetFileValue("GlobalScore") );
    this.Coins = this.Int( this.GetFileValue("Coins") );
    this.Lives = this.Int( this.GetFileValue("Lives") );
    this.SkillLevel = this.Int( this.GetFileValue("SkillLevel") );
    
    this.SuccessGlobal = this.Int( this.GetFileValue("SuccessGlobal") );
    this.SuccessBest = this.Int( this.GetFileValue("SuccessBest") );
    this.SuccessAverage = this.Int( this.GetFileValue("SuccessAverage") );
    this.SuccessTimes = this.Int( this.GetFileValue("SuccessTimes") );
    this.SuccessChacal = this.Int( this.GetFileValue("SuccessChacal") );
    this.PerfectScoreCount = this.Int( this.GetFileValue("PerfectScoreCount") );
    
    this.GameLevel = this.Int( this.GetFileValue("GameLevel") );
    this.UnlockedLevel = this.Int( this.GetFileValue("UnlockedLevel") );
    
    this.Mute = (this.GetFileValue("MuteSound") == "*mute*");
    this.MuteMusic = (this.GetFileValue("MuteMusic") == "*mute*");
    this.GestureCtl = this.Int( this.GetFileValue("Gesture") );
    
    this.PlayTime = this.Int( this.GetFileValue("PlayTime") );
    this.CoinTime = this.Int( this.GetFileValue("CoinTime") );
    this.FreeCoinSpan = this.Int( this.GetFileValue("FreeCoinSpan") );

    this.StoreTacos = this.Int( this.GetFileValue("StoreTacos") );
    this.StoreLives = this.Int( this.GetFileValue("StoreLives") );
    this.Store10Coins = this.Int( this.GetFileValue("Store10Coins") );
    this.StoreShields = this.Int( this.GetFileValue("StoreShields") );
    this.StoreEnchiladas = this.Int( this.GetFileValue("StoreEnchiladas") );

    this.PauseMute = this.Mute;
    // Maps the loaded span to its next stage and sets FreeCoins.
    this.FreeCoinsParams();
    if (this.Mute) {
        this.UISound.mute = true;
        this.UISoundFxValue.text = Language.Text(33);
    } else {
        this.UISoundFxValue.text = Language.Text(32);
    }
    
    int len = this.MainTheme.Length;
    if (this.MuteMusic) {
        this.UIMusicValue.text = Language.Text(33);
        for (int i = 0; i < len; i++) {
            this.MainTheme[i].mute = true;
            this.MainTheme[i].volume = 0f;
        }
    } else {
        this.UIMusicValue.text = Language.Text(32);
        // All themes start silent; FadeMusic raises the first.
        for (int i = 0; i < len; i++) {
            this.MainTheme[i].volume = 0f;
        }
        this.StartCoroutine(this.FadeMusic(this.MainTheme[0]));
    }
    this.ShowSlide = this.UIHTPSlide3Kbd;
    switch (this.GestureCtl) {
    case (1):
        this.CurrentGesture = this.UITapOpt;
        break;
    case (2):
        this.CurrentGesture = this.UISwipeOpt;
        break;
    default:
        this.CurrentGesture = this.UIButtonOpt;
        break;
    }
    // SET LAST UNLOCKED LEVEL FLAG AND BUTTON STATUS
    this.UnlockLevels();
    
    // UNBOXING SCREEN GOES BEFORE THE SPLASH
    if (unboxed) {
        this.Return = null;
        this.Updater = new UpdateDriver(this.UIInput);
        this.UIGesture.SetActive(false);
        this.ClearUI();
        this.UIUnbox.SetActive(true);
    } else {
        this.Splash();
    }
    
    // DAY/NIGHT BACKGROUND COLOR
    this.DayLight = 1f;
    this.DayLightInc = 0.014f;
    // DayLight moves 0.014 per 5 s tick and reverses at 0 and 1, so a full swing takes about 72
    // ticks, roughly 6 minutes of scaled time.
    while (true) {
        yield return W;
        this.DayLight += this.DayLightInc;
        if (this.DayLight > 1f) {
            this.DayLight = 1f;
            this.DayLightInc *= -1f;
        } else if (this.DayLight < 0f) {
            this.DayLight = 0f;
            this.DayLightInc *= -1f;
        }
        this.Cam.backgroundColor = new Color(Game.SkyRed * this.DayLight, Game.SkyGreen * this.DayLight, Game.SkyBlue * this.DayLight);
        // The clock counts SecondsPerTick per tick, menus included.
        this.PlayTime += SecondsPerTick;
    }
}

/// <summary>
/// Searches p's child tree depth first for a and removes it, rebuilding the array one shorter or
/// nulling it when a was alone; a then goes back to OrgParent.
/// </summary>
private bool UnlinkCoinChild(Actor p, Actor a) {
    Actor[] c = p.Child;
    
    int len = c.Length;
    for (int i = 0; i < len; ++i) {
        Actor child = c[i];
        if (child == a) {
            if (len > 1) {
                len--;
                Actor[] n = new Actor[len];
                int j;
                for (j = 0; j < i; ++j) {
                    n[j] = c[j];
                }
                for (j = i; j < len; ++j) {
                    n[j] = c[j + 1];
                }
                p.Child = n;
            } else {
                p.Child = null;
            }
            a.Trans.parent = a.OrgParent;
            return true;
        }
        if (child.Child != null && this.UnlinkCoinChild(child, a)) {
            return true;
        }
    }
    return false;
}

/// <summary>
/// Takes a out of ActorList, shifting later entries down, or out of the child tree of any listed
/// actor.
/// </summary>
private void UnlinkCoin(Actor a) {
    Actor c;
       
    for (int index = 0; index < this.ActorCount; ++index) {
        c = this.ActorList[index];
        if (c == a) {
            this.ActorCount--;
            for (int j = index; j < this.ActorCount; ++j) {
                this.ActorList[j] = this.ActorList[j + 1];
            }
            return;
        }
        if (c.Child != null && this.UnlinkCoinChild(c, a)) {
            return;
        }
    }
}

/// <summary>
/// Flies the caught item in 20 steps of 0.02 s to the right edge and the top edge, or the bottom
/// edge if it started below the screen, then restarts it.
/// </summary>
private IEnumerator CatchCoin(Actor a) {
    this.UnlinkCoin(a);
    Transform t = a.Trans;
    Vector3 po = t.position;
    float x = po.x;
    float y = po.y;
    // Example: from (1, 0) with yBorder 2.8, each step moves 0.2 right and 0.14 up.
    float dx = (Game.xBorder - x) / 20f;
    float dy;
    if (y < -this.yBorder) {
        dy = (-this.yBorder - y) / 20f;
    } else {
        dy = (this.yBorder - y) / 20f;
    }
    WaitForSeconds w = new WaitForSeconds(0.02f);
    int i = 0;
    while (i < 20) {
        x += dx;
        y += dy;
        t.position = new Vector3(x, y, 0f);
        yield return w;
        i++;
    }
    a.Restart();
}

/// <summary>
/// Like CatchCoin but vertical only and over 50 steps, about one second.
/// </summary>
private IEnumerator CatchPower(Actor a) {
    this.UnlinkCoin(a);
    Transform t = a.Trans;
    Vector3 po = t.position;
    float x = po.x;
    float y = po.y;
    float dy;
    if (y < -this.yBorder) {
        dy = (-this.yBorder - y) / 50f;
    } else {
        dy = (this.yBorder - y) / 50f;
    }
    WaitForSeconds w = new WaitForSeconds(0.02f);
    int i = 0;
    while (i < 50) {
        y += dy;
        t.position = new Vector3(x, y, 0f);
        yield return w;
        i++;
    }
    a.Restart();
}

// MUSIC FADE EFFECT
private IEnumerator FadeMusic(AudioSource s) {
    // Cross-fades from PlayingTheme to s by 0.01 every 0.05 s, about 5 s for a full fade.
    WaitForSeconds w = new WaitForSeconds(0.05f);
    float v = 0f;
    // If a fade is running, this call records s in PlayNext and sets state 2, which ends the
    // running loop early, then waits until that coroutine resets the state to 0.
    if (this.MusicFadeState == 1) {  // BLOCKING
        this.PlayNext = s;
        this.MusicFadeState = 2;
        while (this.MusicFadeState != 0) {
            yield return w;
        }
    }
    // Asking for the theme already playing does nothing.
    if (this.PlayingTheme != s) {
        this.MusicFadeState = 1;
        s.Play();
        while (v < 1f && this.MusicFadeState == 1) {
            s.volume = v;
            if (this.PlayingTheme != null) {
                this.PlayingTheme.volume = 1f - v;
            }
            v += 0.01f;
            yield return w;
        }
        if (this.PlayingTheme != null) {
            // The old theme stops after a full fade, or when the interrupting request is for
            // another theme; if the request is for the old theme itself, it keeps playing.
            if (this.MusicFadeState == 1 || this.PlayNext != this.PlayingTheme) {
                this.PlayingTheme.Stop();
            }
        }
        this.PlayingTheme = s;
        this.MusicFadeState = 0;
    }
}

private void StopMusic() {
    int len = this.MainTheme.Length;
    for (int i = 0; i < len; i++) {
        this.MainTheme[i].mute = true;
        this.MainTheme[i].Stop();
    }
}

/// <summary>
/// Unmutes every theme and fades the first in from silence, since PlayingTheme is cleared.
/// </summary>
private void PlayMusic() {
    
    int len = this.MainTheme.Length;
    for (int i = 0; i < len; i++) {
        this.MainTheme[i].mute = false;
    }
    this.PlayingTheme = null;
    this.StartCoroutine(this.FadeMusic(this.MainTheme[0]));
}

/// <summary>
/// Rijndael in CBC mode with the fixed key and IV, returned as Base64; the same text always gives
/// the same result, which lets an encrypted name serve as a PlayerPrefs key.
/// </summary>
private string Encrypt(string txt) {
    byte[] e = Encoding.UTF8.GetBytes(txt);
    using (RijndaelManaged sa = new RijndaelManaged()) {
        sa.Mode = CipherMode.CBC;
        using (ICryptoTransform encryptor = sa.CreateEncryptor(this.KB, this.IV)) {
            using (MemoryStream ms = new MemoryStream()) {
                using (CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write)) {
                    cs.Write(e, 0, e.Length);
                    cs.FlushFinalBlock();
                    byte[] encrypted = ms.ToArray();
                    return Convert.ToBase64String(encrypted);
                }
            }
        }
    }
}

/// <summary>
/// Reverses Encrypt; the plaintext is never longer than the ciphertext, so a buffer of that length
/// holds it.
/// </summary>
private string Decrypt(string etx) {
    byte[] encrypted = Convert.FromBase64String(etx);
    using (RijndaelManaged sa = new RijndaelManaged()) {
        sa.Mode = CipherMode.CBC;
        using (ICryptoTransform decryptor = sa.CreateDecryptor(this.KB, this.IV)) {
            using (MemoryStream ms = new MemoryStream(encrypted)) {
                using (CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read)) {
                    byte[] txt = new byte[encrypted.Length];
                    int len = cs.Read(txt, 0, txt.Length);
                    return Encoding.UTF8.GetString(txt, 0, len);
                }
            }
        }
    }
}
    
/// <summary>
/// Looks up the value stored under the encrypted name and decrypts it.
/// </summary>
private string GetFileValue(string name) {
    string raw = PlayerPrefs.GetString( this.Encrypt(name) );
    return this.Decrypt(raw);
}

private void SetFileValue(string name, string value) {
    PlayerPrefs.SetString(this.Encrypt(name), this.Encrypt(value));
}

/// <summary>
/// Lenient parser for stored numbers: characters between '/' and ';' are folded in as decimal
/// digits and all others skipped, and a '-' seen while the value is 0 makes it negative; '-12'
/// gives -12 and 'a3b4' gives 34.
/// </summary>
private int Int(string tx) {
    int n = 0;
    int cc = tx.Length;
    bool neg = false;
    char c;
    for (int k = 0; k < cc; ++k) {
        c = tx[k];
        if (n == 0 && c == '-') {
            neg = true;
        }
        if (c > '/' && c < ';') {
            n = (n * 10) + (c - '0');
        }
    }
    if (neg) {
        return - n;
    }
    return n;
}
    
/// <summary>
/// Marks buttons above UnlockedLevel locked, that level selected and lower ones unlocked.
/// </summary>
private void UnlockLevels() {
    this.UISelectLevel.SetActive(true);
    //
    int cl = this.UILevelOpt.Length;
    for (int i = 0; i < cl; ++i) {
        if (i > this.UnlockedLevel) {
            this.UILevelOpt[i].Set(LevelButtonStatus.Locked);
        } else if (i == this.UnlockedLevel) {
            this.UILevelOpt[i].Set(LevelButtonStatus.Selected);
        } else {
            this.UILevelOpt[i].Set(LevelButtonStatus.Unlocked);
        }
    }
    this.UISelectLevel.SetActive(false);
}

/// <summary>
/// Shared opening for option screens; Escape and the Menu button lead back to the main menu.
/// </summary>
private void SubMenu(GameObject g, string t) {
    this.MenuSound(this.UISoundMenu);
    //
    this.Return = new GoBack(this.Menu);
    this.Title.text = t;
    this.UIMenu.SetActive(false);
    g.SetActive(true);
    this.UIMenuBtn.SetActive(true);
    this.UIHomeBtn.SetActive(false);
    this.UIRewindBtn.SetActive(false);
}
    
/// <summary>
/// Moves the highlight from the old option to g, stores the mode and its How To Play slide, and
/// saves the mode.
/// </summary>
private void SelectGesture(GameObject g, GameObject s, int v) {
    this.MenuSound(this.UISoundOption);
    this.SetGesture(false);
    this.CurrentGesture = g;
    this.SetGesture(true);
    this.GestureCtl = v;
    this.ShowSlide = s;
    this.SetFileValue("Gesture", this.GestureCtl.ToString());
}
    
/// <summary>
/// Yellow highlight or plain white for the current option; needs an Image and at least two Text
/// children, the second drawn in the dimmer shade.
/// </summary>
private void SetGesture(bool sw) {
    Text[] tx = this.CurrentGesture.GetComponentsInChildren<Text>();
    Image im = this.CurrentGesture.GetComponent<Image>();
    Color c;
    Color d;
    if (sw) { 
        c = new Color(1f, 1f, 0f);
        d = new Color(0.5f, 0.5f, 0f);
    } else { 
        c = new Color(1f, 1f, 1f);
        d = new Color(0.5f, 0.5f, 0.5f);
    }
    im.color = c;
    tx[0].color = c;
    tx[1].color = d;
}
    
/// <summary>
/// Whole minutes left of span ls after dt seconds, rounded up, and 0 once dt passes ls.
/// </summary>
private int MinutesLeft(float dt, int ls) {
    if (dt > ls) {
        return 0;
    }
    // Example: ls 300 and dt 130 give 2.83, returned as 3; ls 300 and dt 180 give exactly 2.
    float a = (ls - dt) / 60f;
    int i = (int)a;
    if (i < a) {
        i++;
    }
    return i;
}

private void DoNothing() {
}

private void UIInput() {
    if (this.Return == null) {
        return;
    }
    if (Input.GetKeyDown(KeyCode.Escape)) {
        this.Return();
    }
}

/// <summary>
/// Autoplay behind end-of-run screens: picks the nearest scoring enemy ahead (or a scoring child of
/// an enemy) and the nearest non-enemy ahead, and performs the chosen actor's AutoPlay action once
/// it is within that actor's AutoPlayDx.
/// </summary>
private void AutoInput() {
    Actor da;
    float x;
    float dx = 10f;
    float rx = 10f;
    float rdx = 0f;
    Actor a;
    Actor rsp = null;
    Actor sp = null;
    for (int i = 0; i < this.ActorCount; i++) {
        a = this.ActorList[i];
        x = a.LeftBorder() - Runner.PlayerX;
        if (a.Type == ActorType.Enemy) {
            if (a.Score) {
                if (x > 0f && x < dx) {
                    dx = x;
                    // rdx is the lead a collectable needs over that enemy: 4 plus 6 per unit of
                    // enemy speed, so speed 0.5 gives 7.
                    rdx = 4f + a.Speed * 6f;
                    sp = a;
                } else if (a.Child != null) {
                    foreach (Actor c in a.Child) {
                        x = c.LeftBorder() - Runner.PlayerX;
                        if (x > 0f && x < dx && c.Score) {
                            dx = x;
                            rdx = 4f + a.Speed * 6f;
                            sp = c;
                        }
                    }
                }
            }
        } else {
            if (x > 0f && x < rx) {
                rx = x;
                rsp = a;
            }
        }
    }
    if (sp != null && dx > 0f && dx <= sp.AutoPlayDx) {
        da = sp;
    } else if (rsp != null && rx < dx - rdx && rx <= rsp.AutoPlayDx) {
        da = rsp;
    } else {
        da = null;
    }
    // 
    if (da != null) {
        switch (da.AutoPlay) {
        case (ActorAction.Jump):
            this.Player.Jump();
            break;
        case (ActorAction.Kick):
            this.Player.Kick();
            break;
        }
    }
    this.Move();
}

/// <summary>
/// Jump jumps, Fire1 or Fire2 kicks and Escape pauses a running game, then the scene moves.
/// </summary>
private void KeyboardInput() {
    if (Input.GetAxisRaw("Jump") != 0f) {
        this.Player.Jump();
    }
    if (Input.GetAxisRaw("Fire2") != 0f || Input.GetAxisRaw("Fire1") != 0f) {
        this.Player.Kick();
    }
    if (Input.GetKeyDown("escape") && this.Status == UIStatus.Playing) {
        this.Pause();
    }
    this.Move();
}

/// <summary>
/// Scrolls layers and actors by deltaTime times RunnerSpeed; a Hide result means the actor left the
/// screen, so if it still scores and IsDrawning is false it and its scoring children pay out, and
/// it is removed with the index stepped back so the shifted next actor is not skipped; Spawn asks
/// the current spawner for a new actor.
/// </summary>
private void Move() {
    if (this.RunnerSpeed == RunnerSpeedStoped) {
        return;
    }
    int ct;
    int i;
    float x = Time.deltaTime * this.RunnerSpeed;
    for (i = 0; i < this.SceneLayerCount; i++) {
        this.SceneLayer[i].Scroll(x);
    }
    
    for (i = 0; i < this.ActorCount; i++) {
        ActorCycle r = this.ActorList[i].Scroll(x);
        switch (r) {
        case (ActorCycle.Hide):
            Actor ai = this.ActorList[i];
            if (this.Player.IsDrawning() == false && ai.Score == true) {
                this.Reward(ai);
                if (ai.Child != null) {
                    foreach (Actor j in ai.Child) {
                        if (j.Score == true) {
                            this.Reward(j);
                        }
                    }
                }
                this.SuccessCurrent++;
            }
            if (ai.Type == ActorType.Enemy) {
                this.Enemies--;
            }
            this.ActorCount--;
            //
            for (ct = i; ct < this.ActorCount; ++ct) {
                this.ActorList[ct] = this.ActorList[ct + 1];
            }
            i--;
            break;
        case (ActorCycle.Spawn):
            this.SpawnActor();
            break;
        }
    }
}

/// <summary>
/// Shows the level title card and sets number, colour, time scale and starting world; levels 4 to 7
/// replay from world 1 at 1.1, 1.2, 1.4 and 1.6 times speed.
/// </summary>
private void PrepareGame() {
    this.BackgroundScn.Black();
    //
    this.UISelectedLevel.SetActive(true);
    SelectedLevel sc = this.UISelectedLevel.GetComponent<SelectedLevel>();
    switch (this.GameLevel) {
    case (0):
        sc.Set(1, new Color(0.27f, 0.63f, 0.82f), Language.Text(179));
        Time.timeScale = 1f;
        this.World = new BackgroundChange(this.World01);
        break;
    case (1):
        sc.Set(2, new Color(0.27f, 0.63f, 0.82f), Language.Text(180));
        Time.timeScale = 1f;
        this.World = new BackgroundChange(this.World02);
        break;
    case (2):
        sc.Set(3, new Color(0.27f, 0.63f, 0.82f), Language.Text(181));
        Time.timeScale = 1f;
        this.World = new BackgroundChange(this.World03);
        break;
    case (3):
        sc.Set(4, new Color(0.27f, 0.63f, 0.82f), Language.Text(182));
        Time.timeScale = 1f;
        this.World = new BackgroundChange(this.World04);
        break;
    case (4):
        sc.Set(5, new Color(0.27f, 0.82f, 0.27f), Language.Text(183));
        Time.timeScale = 1.1f;
        this.World = new BackgroundChange(this.World01);
        break;
    case (5):
        sc.Set(6, new Color(0.54f, 0.82f, 0.27f), Language.Text(184));
        Time.timeScale = 1.2f;
        this.World = new BackgroundChange(this.World01);
        break;
    case (6):
        sc.Set(7, new Color(0.82f, 0.27f, 0.27f), Language.Text(185));
        Time.timeScale = 1.4f;
        this.World = new BackgroundChange(this.World01);
        break;
    case (7):
        sc.Set(8, new Color(0.82f, 0.27f, 0.27f), Language.Text(186));
        Time.timeScale = 1.6f;
        this.World = new BackgroundChange(this.World01);
        break;
    }
}

/// <summary>
/// Updates and saves run totals; lup raises SkillLevel directly, otherwise from the fifth game on
/// the average of SuccessCurrent is kept as a high mark and a run at or above it earns a level, and
/// the score is added to Coins.
/// </summary>
private void SaveScore(bool lup) {
    
    this.SuccessTimes++;
    //
    // BEST SCORE
    if (this.Score > this.BestScore) {
        this.BestScore = this.Score;
        this.SetFileValue("BestScore", this.BestScore.ToString());
    }
    //
    // SCORE
    this.GlobalScore += this.Score;
    this.SetFileValue("GlobalScore", this.GlobalScore.ToString());
    // SUCCESS
    if (this.SuccessCurrent > this.SuccessBest) {
        this.SuccessBest = this.SuccessCurrent;
    }
    this.SuccessGlobal += this.SuccessCurrent;
    this.SetFileValue("SuccessGlobal", this.SuccessGlobal.ToString());
    this.SetFileValue("SuccessBest", this.SuccessBest.ToString());
    this.SetFileValue("SuccessTimes", this.SuccessTimes.ToString());
    this.SetFileValue("SuccessChacal", this.SuccessChacal.ToString());
    // SKILL
    if (lup) {
        this.SkillLevel++;
        this.SetFileValue("SkillLevel", this.SkillLevel.ToString());
    } else if (this.SuccessTimes > 4) {
        // Example: SuccessGlobal 120 over 6 games gives an average of 20.
        int av = (int)((float)this.SuccessGlobal / (float)this.SuccessTimes);
        if (av > this.SuccessAverage) {
            this.SuccessAverage = av;
            this.SetFileValue("SuccessAverage", av.ToString());
        }
        if (this.SuccessCurrent >= this.SuccessAverage) {
            this.SkillLevel++;
            this.SetFileValue("SkillLevel", this.SkillLevel.ToString());
        }
    }
    //
    // COIN-COUNTER ADDITION
    this.Coins += this.Score;
    this.SetFileValue("Coins", this.Coins.ToString());
    this.SetFileValue("Lives", this.Lives.ToString());
}

/// <summary>
/// Keeps the best stars for GameLevel, unlocks the next level when the highest one was played
/// (level 7 only sets the completed flag) and moves GameLevel on if a higher level is open.
/// </summary>
private void LevelUp(int stars) {
    //
    if (this.LevelStars[this.GameLevel] < stars) {
        this.LevelStars[this.GameLevel] = stars;
        this.SetFileValue("Stars" + this.GameLevel.ToString(), stars.ToString());
        this.SetLevelStars();
    }
    //
    if (this.GameLevel == this.UnlockedLevel) {
        if (this.UnlockedLevel == 7) {
            this.SetFileValue("Completed", "true");
        } else {
            this.UnlockedLevel++;
            this.SetFileValue("UnlockedLevel", this.UnlockedLevel.ToString());
        }
    }
    //
    if (this.GameLevel < this.UnlockedLevel) {
        this.GameLevel++;
        this.SetFileValue("GameLevel", this.GameLevel.ToString());
    }
    this.UnlockLevels();
}

/// <summary>
/// Returns the actor whose right edge is furthest right and that edge in xr, never less than
/// xBorder; with no actors xr is xBorder and the result null.
/// </summary>
private Actor LastActor(out float xr) {
    if (this.ActorCount == 0) {
        xr = Game.xBorder;
        return null;
    }
    Actor bl = null;
    xr = -Game.xBorder;
    Actor a;
    float it;
    int len = this.ActorCount;
    for (int i = 0; i < len; ++i) {
        a = this.ActorList[i];
        it = a.RightBorder();
        if (it > xr) {
            bl = a;
            xr = it;
        }
    }
    if (xr < Game.xBorder) {
        xr = Game.xBorder;
    }
    return bl;
}

/// <summary>
/// Places enemy pf after x, adding the gap pf asks for behind p: a moving enemy, a jump or kick
/// obstacle, or any non-enemy; it resets PowerUps and counts the enemy as live.
/// </summary>
private Actor SpawnEnemy(GameObject pf, Transform tr, Actor p, float x, float y) {
    this.PowerUps = 0;
    Actor enemy = pf.GetComponent<Actor>();
    if (p != null) {
        if (p.Type == ActorType.Enemy) {
            if (p.Speed > 0f) {
                x += enemy.MinDistanceMov;
            } else if (p.AutoPlay == ActorAction.Jump) {
                x += enemy.MinDistanceJmp;
            } else {
                x += enemy.MinDistanceKck;
            }
        } else {
            x += enemy.MinDistanceBrf;
        }
    }
    enemy.Prepare(tr, x, y, 0f);
    this.ActorList[this.ActorCount++] = enemy;
    this.Enemies++;
    return enemy;
}

/// <summary>
/// Returns the index of a random entry tagged Respawn among the first EnemyCount, counting tagged
/// entries only, with the roll in [fm, EnemyCount - Enemies); if the roll outruns them the last
/// tagged index is returned, and -1 when none is tagged.
/// </summary>
public int RandomEnemy(int fm, GameObject[] ls) {
    int rnd = UnityEngine.Random.Range(fm, this.EnemyCount - this.Enemies);
    int last = -1;
    int len = this.EnemyCount;
    for (int i = 0; i < len; ++i) {
        // Example: tagged entries at 1, 3 and 4 with a roll of 1 return 3.
        if (ls[i].tag == "Respawn") {
            if (rnd == 0) {
                return i;
            }
            last = i;
            rnd--;
        }
    }
    return last;
}

/// <summary>
/// Same tagged-entry pick over the whole array with a roll in [0, length), returning the object, or
/// null when none is tagged.
/// </summary>
public GameObject RandomActor(GameObject[] el) {
    int len = el.Length;
    int rnd = UnityEngine.Random.Range(0, len);
    int last = -1;
    for (int i = 0; i < len; ++i) {
        if (el[i].tag == "Respawn") {
            if (rnd == 0) {
                return el[i];
            }
            last = i;
            rnd--;
        }
    }
    if (last == -1) {
        return null;
    }
    return el[last];
}

public void AllowLifeRestores(bool sw) {
    this.LifeRestoreAllowed = sw;
}

private IEnumerator GameOverYieldControl(bool wait) {
    if (wait) {
        yield return new WaitForSeconds(2f);
    }
    if (this.GameOverScreen) {
        this.GameOverScreen = false;
        this.UIMenuBtn.SetActive(true);
        this.UIRewindBtn.SetActive(false);
        this.UIPlayBtn.SetActive(true);
    }
}

/// <summary>
/// Silences effects everywhere and fades the music back to the first theme.
/// </summary>
private void StopSound() {
    this.Mute = true;
    this.StartCoroutine(this.FadeMusic(this.MainTheme[0]));
   
    for (int i = 0; i < this.SceneLayerCount; i++) {
        this.SceneLayer[i].Mute(true);
    }
    for (int i = 0; i < this.ActorCount; i++) {
        this.ActorList[i].Mute(true);
    }
    this.Player.Mute(true);
}

private void MenuSound(AudioClip clip) {
    if (!this.PauseMute) {
        this.UISound.clip = clip;
        this.UISound.Play();
    }
}

/// <summary>
/// Scores the run out of 5: up to 3 stars from crashes, only if a briefcase was caught or none
/// spawned (0 crashes 3, 1 gives 2, 2 or 3 give 1, more 0), plus one each for over half the coins
/// and over half the briefcases or none spawned; 1 crash, 6 of 10 coins and 1 of 1 briefcase give
/// 4.
/// </summary>
private int StarRate(out int dg) {
    int stars = 0;
    bool gb = false;  // CRASHED
    dg = 0;
    
    if (this.CntBrfcCatched > 0 || this.CntBrfcSpawned == 0) {
        switch (this.CntActorCrashes) {
        case (0):
            stars = 3;
            break;
        case (1):
            gb = true;
            stars = 2;
            break;
        case (2):
            gb = true;
            stars = 1;
            break;
        case (3):
            gb = true;
            stars = 1;
            break;
        }
    }

    // With no coins spawned, 0/0 is NaN, which fails the comparison, so no coin star.
    bool coin = ((float)this.CntCoinCatched / (float)this.CntCoinSpawned) > 0.5;
    bool brfc = ( ((float)this.CntBrfcCatched / (float)this.CntBrfcSpawned) > 0.5 || this.CntBrfcSpawned == 0);
    if (coin) {
        stars++;
    }

    if (brfc) {
        stars++;
    }
    // Below 3 stars dg records the reason shown by LevelCompleted.
    if (stars < 3) {
        if (this.CntBrfcCatched == 0) {
            dg = 1;
        } else if (gb) {
            if (coin) {
                dg = 3;
            } else if (brfc) {
                dg = 4;
            } else {
                dg = 5;
            }
        } else {
            dg = 2;
        }
    }
    return stars;
}

/// <summary>
/// Fills the first sc of five images; sc 0 leaves all empty.
/// </summary>
private void SetStars(Image[] sl, int sc) {
    sl[0].sprite = (sc == 0) ? this.UIStarEmpty : this.UIStarFull;
    sl[1].sprite = (sc < 2) ? this.UIStarEmpty : this.UIStarFull;
    sl[2].sprite = (sc < 3) ? this.UIStarEmpty : this.UIStarFull;
    sl[3].sprite = (sc < 4) ? this.UIStarEmpty : this.UIStarFull;
    sl[4].sprite = (sc < 5) ? this.UIStarEmpty : this.UIStarFull;
}

/// <summary>
/// Advances the free-coin stage: an unknown span goes to 1 s with 10 coins, then 300/15, 600/25,
/// 900/50, 1800/100, 2700/150, and 2700 stays with 225.
/// </summary>
private void FreeCoinsParams() {
    switch(this.FreeCoinSpan) {
    case (1):
        this.FreeCoinSpan = 300;
        this.FreeCoins = 15;
        break;
    case (300):
        this.FreeCoinSpan = 600;
        this.FreeCoins = 25;
        break;
    case (600):
        this.FreeCoinSpan = 900;
        this.FreeCoins = 50;
        break;
    case (900):
        this.FreeCoinSpan = 1800;
        this.FreeCoins = 100;
        break;
    case (1800):
        this.FreeCoinSpan = 2700;
        this.FreeCoins = 150;
        break;
    case (2700):
        this.FreeCoins = 225;
        break;
    default:
        this.FreeCoinSpan = 1;
        this.FreeCoins = 10;
        break;
    }
}

private Actor SpawnEnemyRaw(GameObject pf, Transform tr, float x, float y) {
    Actor enemy = pf.GetComponent<Actor>();
    enemy.Prepare(tr, x, y, 0f);
    this.ActorList[this.ActorCount++] = enemy;
    this.Enemies++;
    return enemy;
}
  
private void ResetCoins(bool sw) {
    ReplaceableCoin c;
    int len = this.PfCoin.Length;
    for (int i = 0; i < len; i++) {
        c = this.PfCoin[i].GetComponent<ReplaceableCoin>();
        
        if (c != null) {
            if (sw) {
                c.Replace();
            } else {
                c.Restore();
            }
        }
    }
}

/// <summary>
/// Grants once every four calls: at 0 it reloads to SupplySpan and returns true, otherwise it
/// counts down.
/// </summary>
private bool SupplyPowerUp() {
    if (this.Supply == 0) {
        this.Supply = SupplySpan;
        return true;
    }
    this.Supply--;
    return false;
}

/// <summary>
/// Outside Playing always a coin; SupplyPowerUp runs first, so its countdown moves on every call
/// while Playing even when later conditions fail, and a granted slot spends store stock: an
/// enchilada for Immortality at one life, else a shield on a 1 in 3 roll or with no tacos, else a
/// taco for an extra life, each saved.
/// </summary>
private ActorType NextPowerUpType() {
    if (this.Status != UIStatus.Playing) {
        return ActorType.Coin;
    }
    if (this.SupplyPowerUp() && this.Lives < PlayerMaxLives && this.Shielded == false && this.Player.Immortal == false && this.LifeRestoreAllowed) {
        if (this.Lives == 1 && this.StoreEnchiladas > 0 && this.PfImmortality.tag == "Respawn") {
            this.StoreEnchiladas--;
            this.SetFileValue("StoreEnchiladas", StoreEnchiladas.ToString());
            return ActorType.Immortality;
        } else {
            int i = UnityEngine.Random.Range(0, 3);
            if (i == 0 || this.StoreTacos == 0) {
                if (this.Shielded == false && this.StoreShields > 0 && this.PfShield.tag == "Respawn") {
                    this.StoreShields--;
                    this.SetFileValue("StoreShields", StoreShields.ToString());
                    return ActorType.Shield;
                }
            }
            if (this.StoreTacos > 0 && this.PfExtraLife.tag == "Respawn") {
                this.StoreTacos--;
                this.SetFileValue("StoreTacos", StoreTacos.ToString());
                return ActorType.ExtraLife;
            }
        }
    }
    // GIVE STANDARD COIN
    return ActorType.Coin;
}

/// <summary>
/// Places the chosen item after x, with its jump or kick gap behind a still enemy and its briefcase
/// gap otherwise, then raises it by hy plus a random share of xy.
/// </summary>
private Actor SpawnPowerUp(Transform tr, Actor p, float x, float y, float hy, float xy, float sy) {
    GameObject c = null;
    switch (this.NextPowerUpType()) {
        case (ActorType.Coin):
            c = this.RandomActor(this.PfCoin);
            break;
        case (ActorType.ExtraLife):
            c = this.PfExtraLife;
            break;
        case (ActorType.Immortality):
            c = this.PfImmortality;
            break;
        case (ActorType.Shield):
            c = this.PfShield;
            break;
    }
    this.PowerUps++;
    Actor actor = c.GetComponent<Actor>();
    if (p != null && p.Type == ActorType.Enemy && p.Speed == 0f) {
        switch (p.AutoPlay) {
        case (ActorAction.Jump):
            x += actor.MinDistanceJmp;
            break;
        case (ActorAction.Kick):
            x += actor.MinDistanceKck;
            break;
        }
    } else {
        x += actor.MinDistanceBrf;
    }
    y += hy + (UnityEngine.Random.value * xy);
    actor.Prepare(tr, x, y, 0f);
    this.ActorList[this.ActorCount++] = actor;
    return actor;
}

/// <summary>
/// World 1 spawner: a coin flip between an enemy and a power-up after the rightmost actor; nothing
/// while the world is changing.
/// </summary>
private void Actor01() {
    if (this.WorldChanging) {
        return;
    }
    float position;
    Actor last = this.LastActor(out position);
    int i = UnityEngine.Random.Range(0, 2);
    if (i == 0) {
        this.SpawnEnemy(this.W01Enemy[this.RandomEnemy(0, this.W01Enemy)], this.Pool, last, position, this.SpawnY);
    } else {
        this.SpawnPowerUp(this.Pool, last, position, this.SpawnY, PowerUpMinH, PowerUpExtraH, PowerUpStdH);
    }
}

private void Actor02() {
    if (this.WorldChanging) {
        return;
    }
    float position;
    Actor last = this.LastActor(out position);
    int i = UnityEngine.Random.Range(0, 2);
    if (i == 0) {
        this.ActorStep++;
        // Every third enemy roll uses the first world 2 enemy, while more than two steps remain
        // and that enemy is available.
        if (this.ActorStep % 3 == 0 && this.WorldStep < this.WorldStepMax - 2 && this.W02Enemy[0].tag == "Respawn") {
            this.SpawnEnemy(this.W02Enemy[0], this.Pool, last, position, this.SpawnY);
        } else {
            this.SpawnEnemy(this.W02Enemy[this.RandomEnemy(1, this.W02Enemy)], this.Pool, last, position, this.SpawnY);
        }
    } else {
        this.SpawnPowerUp(this.Pool, last, position, this.SpawnY, PowerUpStdHW02, PowerUpExtraHW02, PowerUpStdHW02);
    }
}
    
/// <summary>
/// World 3 spawner: the first enemy 9 units past the rightmost actor, then power-ups on even steps
/// and enemies on odd ones.
/// </summary>
private void Actor03() {
    if (this.WorldChanging) {
        return;
    }
    float position;
    Actor last = this.LastActor(out position);
    if (this.ActorStep == 0) {
        this.SpawnEnemy(this.W03Enemy[0], this.Pool, last, position + 9f, this.SpawnY);
    } else if (this.ActorStep % 2 == 0) {
        this.SpawnPowerUp(this.Pool, last, position, this.SpawnY, PowerUpMinH, PowerUpExtraH, PowerUpStdH);
    } else {
        this.SpawnEnemy(this.W03Enemy[this.RandomEnemy(1, this.W03Enemy)], this.Pool, last, position, this.SpawnY);
    }
    this.ActorStep++;
}

/// <summary>
/// World 4 spawner: an empty list gets the first world 4 enemy at the right edge, and afterwards a
/// power-up follows once PlayTime has moved more than 5 s, that is every second 5 s tick.
/// </summary>
private void Actor04() {
    if (this.WorldChanging) {
        return;
    }
    if (this.ActorCount == 0) {
        this.SpawnEnemy(this.W04Enemy[0], this.Pool, null, Game.xBorder, this.SpawnY);
        this.ActorStep = this.PlayTime;
        return;
    }
    if (this.PlayTime - this.ActorStep > SecondsPerTick) {
        this.ActorStep = this.PlayTime;
        float position;
        Actor last = this.LastActor(out position);
        this.SpawnPowerUp(this.Pool, last, position, this.SpawnY, PowerUpMinH, PowerUpExtraH, PowerUpStdH);
    }
}

// DELEGATES
private delegate void ActorSpawner();
/// <summary>
/// Screen to go back to on Escape.
/// </summary>
private delegate void GoBack();
/// <summary>
/// Per-frame routine run by Update.
/// </summary>
private delegate void UpdateDriver();

/// <summary>
/// Screen and run state; Awaken is the state before any game starts.
/// </summary>
public enum UIStatus {
    Awaken,
    Paused,
    GameOver,
    LevelCompleted,
    GameCompleted,
    Playing,
}
}
