/*
 * Drives the main menu UI of a Unity football client. It keeps the displayed stats, currency and
 * inventory flags in step with the sign-in answer held by SingInManager, and sends most menu
 * actions as HTTP GET requests built from SingInManager.url plus the saved token. Each request
 * method sets currentState and starts Send, which waits for the reply and then runs the handler
 * that matches that state. UpdateStats is the central refresh after sign-in and after any answer
 * that replaces serverAnswer; it also starts the matchmaking connection, the news list, the bonus
 * timer and the shop refresh. Friendly-match invites go through an MMClient polled once a second,
 * with at most one invite kept in _currentInvite.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using FootballClient;
using FootballClient.Models;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Other scripts reach the menu through the static instance set in Awake, and through the static
/// nick and callError members.
/// </summary>
public class UIController : MonoBehaviour
{
    public static int version = 2;

    public bool isActiveChat
    {
        get { return _isActiveChat; }
        set { _isActiveChat = !_isActiveChat; }
    }


    public GameObject topPlacePrefab;
    /// <summary>
    /// Rows currently shown in the leaderboard; FillTop destroys them and rebuilds the list from
    /// the latest top answer.
    /// </summary>
    public List<GameObject> topPlaces = new List<GameObject>();

    /// <summary>
    /// News entries currently instantiated under newsList, kept so FillNewsList can destroy them
    /// before rebuilding.
    /// </summary>
    private List<News> allNews = new List<News>();


    /// <summary>
    /// Message objects currently in the chat panel; SetChatMessages replaces the whole list, while
    /// ChatActivity trims it from the oldest end.
    /// </summary>
    public List<GameObject> chatHistory;
    /// <summary>
    /// Every panel UnloadAllWindow hides; LoadUI relies on this list to close the previous screen
    /// before it shows the next one.
    /// </summary>
    public List<GameObject> UIWindows;
    public static bool buttonSettings;
    private int _money;
    private int _mails_count;

    public Image blackScreen;
    public GameObject autorise;
    public GameObject RStore;
    public GameObject Arena;
    public GameObject Setup;
    public GameObject MainMenu;
    public GameObject PlayerControl;
    public GameObject PlayerInfo;
    public GameObject playerBalance;
    public GameObject MenuPrefab;
    public GameObject LoadingScreen;
    public GameObject LoginBonus;
    public GameObject Closed;
    public GameObject GameEvents;
    public GameObject SetName;
    public GameObject profile;


    public GameObject[] stars; //грани звезды звания
    public GameObject magnifier;
    public GameObject WarningScreen;
    public Sprite goldStar;
    public Sprite EmptyStar;
    public GameObject shop;
    public GameObject wheel;
    public GameObject setNameClose;
    public GameObject criticalError;
    /// <summary>
    /// Raw experience from the server; CalculateExp turns it into a rank (25 points each) and
    /// filled stars (5 points each).
    /// </summary>
    public float exp;
    /// <summary>
    /// Both counters are reset and recounted in UpdateStats from the worn bonus ids: legendary
    /// wears go to the first, every other wear to the second.
    /// </summary>
    public int legendaryWeared = 0;
    public int specificWeared = 0;

    public GameObject freeFortuneTip;

    public GameObject mailCountObj;

    public Transform top;

    /// <summary>
    /// Bonus icons on the arena screen, filled in order from SC.GC.bonuses by UpdateArenaSlots.
    /// </summary>
    public List<Image> arenaSlots;

    public GameController Controller;

    /// <summary>
    /// One entry per login-bonus day; UpdateStats highlights the entry at days_count - 1, so the
    /// server's day 1 is index 0.
    /// </summary>
    public List<LoginDay> loginBonusDays;


    public GameObject chatWindow;
    public GameObject message;
    public GameObject newsPrefab;
    public Transform newsList;
    public Transform chat;

    public static UIController instance;

    public bool connected;


    public delegate void CallReward(Sprite sprite);

    public delegate void Clicked();

    /// <summary>
    /// Signature of callError, through which this class shows user-facing messages and server error
    /// texts.
    /// </summary>
    public delegate void Error(string text);

    private MMClient _mmClient;
    /// <summary>
    /// Remaining time until the daily bonus, as an "hh:mm:ss" string from the server; BonusTime
    /// converts it to seconds with ConvertTimeToSeconds.
    /// </summary>
    private string _interval;

    /// <summary>
    /// The one friendly-match invite being handled, sent or received; null when none is pending,
    /// and FriendlyMatchReceived auto-declines newcomers while it is set.
    /// </summary>
    private Invite _currentInvite;

    /// <summary>
    /// Handle of the running BonusTime countdown, kept so StartTimer can stop it before starting a
    /// new one.
    /// </summary>
    private Coroutine waitCollect;

    public RequestWindow sendingRequest;
    public RequestWindow incomeRequest;

    public Text noFriends;
    public Text mailsCount;

    /// <summary>
    /// Write-only: stores the count, shows it on the label and hides the badge object when the
    /// count is zero.
    /// </summary>
    public int mails_count
    {
        set
        {
            _mails_count = value;
            mailsCount.text = value.ToString();
            mailCountObj.SetActive(value > 0);
        }
    }

    private string _invite_code;
    private int _invite_money;

    public Button sendInviteButton;
    public GameObject openInviteWindow;
    public GameObject inviteWindow;

    /// <summary>
    /// Shows the player's own invite code; CheckInviteCode compares typed codes against this
    /// label's text.
    /// </summary>
    public string invite_code
    {
        set
        {
            inviteCodeText.text = value;
            _invite_code = value;        }
    }

    public int invite_money
    {
        set
        {
            _invite_money = value;
            inviteMoneyText.text = value.ToString();
        }
    }

    public int goals = 0;
    public int gems = 0;

    public static event Clicked onClick;


    public void CallClick()
    {
        onClick();
    }

    /// <summary>
    /// The first instance to wake becomes the static singleton; later instances do not replace it.
    /// Disabling Debug.logger silences every Debug.Log call in the build.
    /// </summary>
    private void Awake()
    {
        Debug.logger.logEnabled = false;

        if (instance == null)
        {
            instance = this;
        }
    }


    /// <summary>
    /// Negative values are ignored, so the old balance and label stay unchanged; any accepted value
    /// is written straight to the gold label.
    /// </summary>
    public int money
    {
        get { return _money; }
        set
        {
            if (value >= 0)
            {
                _money = value;
                gold.text = _money.ToString();
            }
        }
    }

    private int _keys_count;

    /// <summary>
    /// Read-only here; the backing field is written by UpdateStats from the sign-in data and by the
    /// BuyKey answer in Send.
    /// </summary>
    public int keys_count
    {
        get { return _keys_count; }
    }

    /// <summary>
    /// As with money, a negative count is dropped and the label keeps its previous value.
    /// </summary>
    public int friendsCount
    {
        get { return _friendsCount; }
        set
        {
            if (value >= 0)
            {
                _friendsCount = value;
                friendsCountText.text = _friendsCount.ToString();
            }
        }
    }

    public int requestsCount
    {
        get { return _requestsCount; }
        set
        {
            if (value >= 0)
            {
                _requestsCount = value;
                requestsCountText.text = _requestsCount.ToString();
            }
        }
    }

    public int wins
    {
        get { return _wins; }
        set
        {
            _wins = value;
            winsText.text = _wins.ToString();
        }
    }

    public int loses
    {
        get { return _loses; }
        set
        {
            _loses = value;
            losesText.text = _loses.ToString();
        }
    }

    public int deserted
    {
        get { return _deserted; }
        set
        {
            _deserted = value;
            desertedText.text = _deserted.ToString();
        }
    }

    /// <summary>
    /// Set by UpdateStats as wins + loses + deserted after those three properties have been
    /// assigned.
    /// </summary>
    public int summaryMatches
    {
        get { return _summaryMatches; }
        set
        {
            _summaryMatches = value;
            summaryMatchesText.text = _summaryMatches.ToString();
        }
    }

    public Text gold; //кол-во золота
    public Text gemsText; //кол-во кристаллов
    public Text nickname;
    public Text level;
    public Text warningText;
    public InputField nameField;
    public Text login;
    public Text password;
    public Text friendsCountText;
    public Text requestsCountText;
    public ShopController SC;
    public Text winsText;
    public Text losesText;
    public Text desertedText;
    public Text summaryMatchesText;
    public Text statisticName;
    public Text statisticRank;
    public Text bonusTimer;
    public Text inviteCodeText;
    public Text inviteMoneyText;


    public List<Image> statisticStars;
    public List<Image> infoWears;
    private bool isRotate = false;

    public InputField chatInput;
    public string[] f;
    public GameObject exeption;
    private bool _isActiveChat;
    public int rank;
    private int _wins;
    private int _loses;
    private int _deserted;
    private int _summaryMatches;
    private int _friendsCount;
    private int _requestsCount;
    public static string nick;
    public static CallReward callReward;
    public Image reward;


    /// <summary>
    /// Chooses how Send treats a reply; each request method stores its value in currentState just
    /// before starting Send.
    /// </summary>
    private enum State
    {
        Chat,
        Friends,
        Requests,
        AddFriend,
        AcceptRequest,
        RejectRequest,
        ChangeName,
        ChangePassword,
        Top,
        Exit,
        DeleteFriend,
        Search,
        CollectBonus,
        BuyKey,
        EnterInvite
    }

    /// <summary>
    /// Shared by all requests; Send copies it at start and restores that copy after the reply, so
    /// each reply is handled under the state of its own request.
    /// </summary>
    private State currentState;

    public GameObject requestPrefab;
    public GameObject friendPrefab;
    public GameObject searchResultPrefab;
    public List<Friend> friendsList;
    public Transform friendsField;


    /// <summary>
    /// Base address of the game server with a trailing slash, so endpoint names can be appended
    /// directly.
    /// </summary>
    private string url
    {
        get { return SingInManager.url + "/"; }
    }

    /// <summary>
    /// Marks the request as Exit so that, on a successful reply, Send deletes the saved token and
    /// loads the Menu scene.
    /// </summary>
    public void Exit()
    {
        currentState = State.Exit;
        StartCoroutine(Send(url + "exit?token=" + PlayerPrefs.GetString("token")));
    }

    /// <summary>
    /// Sends the exit request without setting currentState, so its reply is handled under whatever
    /// state is current; the matchmaking socket is closed only if a client exists and the last tick
    /// reported a connection.
    /// </summary>
    void OnApplicationQuit()
    {
        StartCoroutine(Send(url + "exit?token=" + PlayerPrefs.GetString("token")));
        if (connected && _mmClient != null)
            _mmClient.Disconnect();
    }

    /// <summary>
    /// IDs 1 to 4 add 1000, 5000, 20000 and 100000 coins through the money setter, which also
    /// updates the label; any other ID changes nothing.
    /// </summary>
    public void BuyItem(int ID)
    {
        switch (ID)
        {
            case 1:
                money += 1000;
                break;
            case 2:
                money += 5000;
                break;
            case 3:
                money += 20000;
                break;
            case 4:
                money += 100000;
                break;
        }
    }

    public static Error callError;

    public float angle;

    /// <summary>
    /// Asks the server for a spin result, spins the wheel for show, then snaps it to the sector the
    /// server chose and pops up the prize window.
    /// </summary>
    IEnumerator RotateWheel(bool free)
    {
        freeFortuneTip.SetActive(false);
        wheel.GetComponent<FortuneWheel>().donate.interactable = false;
        // Free spins call freefortune, paid spins call donatefortune; both carry only the saved
        // token.
        var urlForSend = url + "freefortune" + "?token=" + PlayerPrefs.GetString("token");
        if (!free)
            urlForSend = url + "donatefortune" + "?token=" + PlayerPrefs.GetString("token");
        Debug.Log(urlForSend.Split('?')[0]);
        WWW www = new WWW(urlForSend);
        yield return www;
        // isRotate stays true from here until the result is known, which makes WheelRotate refuse
        // further paid spins meanwhile.
        isRotate = true;
        angle = 0;
        wheel.GetComponent<RectTransform>().localEulerAngles = Vector3.zero;
        float rot = 360f;
        int sectorId = 0; // 0: в ответе нет сектора
        string error = LocManager.GetLoc(107);
        Debug.Log(rot);
        Debug.Log(sectorId);
        int item_id = 0;
        SoundManager.instance.GetSoundController("fortune_wheel").PlayTrack("fortune", 0f, -1);
        // Each frame adds the growing angle to the rotation, so the wheel speeds up; with angle
        // rising 10 per second and rot at 360, the loop runs until angle reaches 72, about 7.2
        // seconds.
        while (angle < rot / 5 || !www.isDone)
        {
            wheel.GetComponent<RectTransform>().localEulerAngles += new Vector3(0, 0, angle);
            yield return null;
            angle += Time.deltaTime * 10;
        }

        // Any parse failure leaves sectorId at 0, which the next branch treats as no prize and
        // reports with the server error text or the localized default.
        if (!string.IsNullOrEmpty(www.text))
        {
            try
            {
                Debug.Log(www.text);
                var a = JsonUtility.FromJson<SingInManager.ServerAnswer>(www.text);
                error = a.response.errortext;
                sectorId = int.Parse(a.response.data.sector_id);
                item_id = int.Parse(a.response.data.item_id);
            }
            catch
            {
                Debug.Log("Parce error!");
            }
        }
        if (sectorId == 0) // сервер ничего не выдал: без приза, с его ошибкой
        {
            SoundManager.instance.GetSoundController("fortune_wheel").StopPlaying();
            isRotate = false;
            wheel.GetComponent<FortuneWheel>().donate.interactable = true;
            callError(error);
            yield break;
        }

        Debug.Log("Sector " + sectorId);
        // Each sector covers 45 degrees, giving eight sectors: sector 3 puts the wheel at 135
        // degrees.
        rot = sectorId * 45;
        Debug.Log("Prize " + rot);

        wheel.GetComponent<RectTransform>().eulerAngles = new Vector3(0, 0, rot);
        yield return null;
        SoundManager.instance.GetSoundController("fortune_wheel").StopPlaying();
        Debug.Log(wheel.GetComponent<RectTransform>().eulerAngles.z/45+1);
        isRotate = false;
        FortuneWheel wh = wheel.GetComponent<FortuneWheel>();
        // Sector ids start at 1 while the sectors array starts at 0, hence the - 1.
        WheelSector sc = wh.sectors[sectorId - 1].GetComponent<WheelSector>();
        SoundManager.instance.GetSoundController("fortune_wheel").PlayTrack("win", 0f, -1);   
        // With item_id 0 the prize text comes from the sector's own count and name; otherwise it
        // uses the shop item's Russian label, in a smaller font.
        if (item_id == 0)
        {
            wheel.GetComponent<FortuneWheel>().prizeLabel.text = "Вы выиграли " + sc.count + " " + sc.prizeName + "!";
            wheel.GetComponent<FortuneWheel>().prizeImage.sprite = sc.image;
        }
        else
        {
            wheel.GetComponent<FortuneWheel>().prizeLabel.fontSize = 14;
            wheel.GetComponent<FortuneWheel>().prizeLabel.text = "Вы выиграли " + shop.GetComponent<ShopController>().FindWearById(item_id).label_ru + "!";
            wheel.GetComponent<FortuneWheel>().prizeImage.sprite = sc.image;
        }
        
        // The prize panel's first child grows from scale 0 to 1 over half a second: scale is timer
        // * 2, e.g. 0.25 s gives 0.5.
        float timer = 0;
        wheel.GetComponent<FortuneWheel>().prizeWindow.transform.GetChild(0).localScale = Vector3.zero;
        wheel.GetComponent<FortuneWheel>().prizeWindow.SetActive(true);
        while (timer < .5f)
        {
            Debug.Log(timer);
            timer += Time.deltaTime;
            wheel.GetComponent<FortuneWheel>().prizeWindow.transform.GetChild(0).localScale = Vector3.one * timer * 2;
            yield return null;
        }

        wheel.GetComponent<FortuneWheel>().prizeWindow.transform.GetChild(0).localScale = Vector3.one;
        wheel.GetComponent<FortuneWheel>().donate.interactable = true;
    }

    /// <summary>
    /// A paid spin needs at least 100 gems and no spin in progress; with 99 gems, 99 - 100 &lt; 0
    /// shows the error. Free spins skip both checks.
    /// </summary>
    public void WheelRotate(bool free)
    {
        if (!free)
        {
            if (isRotate || gems - 100 < 0)
            {
                callError("Не хватает кристаллов!");
                return;
            }
        }

        StartCoroutine(RotateWheel(free));
    }

    void Start()
    {
        Client.DebugLog = Debug.Log;
        StartCoroutine(StartGame());
    }


    /// <summary>
    /// Loads each sound controller's tracks one per frame to spread the work, then signs in
    /// automatically if a token is saved, or else shows the authorisation window.
    /// </summary>
    IEnumerator StartGame()
    {
        for (int i = 0; i < SoundManager.instance.listOfControllers.Count; i++)
        {
            SoundManager.instance.listOfControllers[i].LoadTracks();
            yield return null;
        }

        Debug.Log("Load is done");
        if (PlayerPrefs.HasKey("token"))
        {
            GetComponent<SingInManager>().AutoSignIn();
        }
        else
        {
            LoadUI("Autorisation");
        }

        yield return null;
    }

    /// <summary>
    /// Copies the current SingInManager.serverAnswer into the shop, wear, stats and menu UI; signIn
    /// additionally stores the token, shows the login bonus and connects to matchmaking. Any
    /// exception opens the critical error panel.
    /// </summary>
    public void UpdateStats(bool signIn)
    {
        try
        {
            var bought = GetComponent<SingInManager>().serverAnswer.response.data.bought_items;
            // The id lists arrive with a trailing comma, e.g. "3,3,7,", which is cut to "3,3,7"
            // before splitting.
            bought = bought.Remove(bought.Length - 1);
            foreach (var item in bought.Split(','))
            {
                SC.FindWearById(int.Parse(item)).amount = 0;
            }
            foreach (var item in bought.Split(','))
            {
                if (!SC.FindWearById(int.Parse(item)).bought)
                {
                    SC.FindWearById(int.Parse(item)).bought = true;
                    Debug.Log(item);
                }

                SC.FindWearById(int.Parse(item)).amount++;
            }

            // The worn lists are trimmed only when non-empty; trimming the stored string in place
            // means later reads of weared_bonuses see it without the trailing comma.
            if (GetComponent<SingInManager>().serverAnswer.response.data.weared_wears.Length > 0)
            {
                GetComponent<SingInManager>().serverAnswer.response.data.weared_wears = GetComponent<SingInManager>()
                    .serverAnswer.response.data.weared_wears.Remove(GetComponent<SingInManager>()
                        .serverAnswer.response.data.weared_wears.Length - 1);
                foreach (var item in
                    GetComponent<SingInManager>().serverAnswer.response.data.weared_wears.Split(','))
                {
                    SC.FindWearById(int.Parse(item)).isWearing = true;
                }
            }

            if (GetComponent<SingInManager>().serverAnswer.response.data.weared_bonuses.Length > 0)
            {
                GetComponent<SingInManager>().serverAnswer.response.data.weared_bonuses = GetComponent<SingInManager>()
                    .serverAnswer.response.data.weared_bonuses.Remove(GetComponent<SingInManager>()
                        .serverAnswer.response.data.weared_bonuses.Length - 1);
                // The bonus list is rebuilt from scratch so bonuses no longer worn on the server
                // drop out of SC.GC.bonuses.
                if (!string.IsNullOrEmpty(GetComponent<SingInManager>().serverAnswer.response.data.weared_bonuses))
                {
                    SC.GC.bonuses.Clear();
                    foreach (var item in
                        GetComponent<SingInManager>().serverAnswer.response.data.weared_bonuses.Split(','))
                    {
                        SC.GC.bonuses.Add(int.Parse(item));
                        SC.FindWearById(int.Parse(item)).isWearing = true;
                    }
                }
            }

            // A "false" free_fortune swaps the free spin button for the paid one; other values
            // leave the buttons as they are.
            if (GetComponent<SingInManager>().serverAnswer.response.data.free_fortune == "false")
            {
                wheel.GetComponent<FortuneWheel>().free.gameObject.SetActive(false);
                wheel.GetComponent<FortuneWheel>().donate.gameObject.SetActive(true);
            }

            // exp is assigned before CalculateExp because that method reads the field.
            exp = GetComponent<SingInManager>().serverAnswer.response.data.exp;
            CalculateExp();
            money = GetComponent<SingInManager>().serverAnswer.response.data.money;
            gems = GetComponent<SingInManager>().serverAnswer.response.data.gems;
            gold.text = "" + money;
            gemsText.text = "" + gems;
            nickname.text = GetComponent<SingInManager>().serverAnswer.response.data.name;
            PlayerPrefs.SetString("name", GetComponent<SingInManager>().serverAnswer.response.data.name);
            nick = nickname.text;
            _keys_count = GetComponent<SingInManager>().serverAnswer.response.data.keys;
            wins = GetComponent<SingInManager>().serverAnswer.response.data.wins;
            loses = GetComponent<SingInManager>().serverAnswer.response.data.loses;
            deserted = GetComponent<SingInManager>().serverAnswer.response.data.deserted;

            // Read after the wins, loses and deserted setters so the sum uses the values just
            // received.
            summaryMatches = wins + loses + deserted;

            _interval = GetComponent<SingInManager>().serverAnswer.response.data.interval;

            statisticName.text = GetComponent<SingInManager>().serverAnswer.response.data.name;
            SC.slotsCount = GetComponent<SingInManager>().serverAnswer.response.data.slots;
            freeFortuneTip.SetActive(GetComponent<SingInManager>().serverAnswer.response.data.free_fortune == "true");
            mails_count = GetComponent<SingInManager>().serverAnswer.response.data.news.Count;
            var bonuses = GetComponent<SingInManager>().serverAnswer.response.data.weared_bonuses;

            invite_code = GetComponent<SingInManager>().serverAnswer.response.data.invite_code;
            invite_money = GetComponent<SingInManager>().serverAnswer.response.data.invite_money;
            openInviteWindow.SetActive(!GetComponent<SingInManager>().serverAnswer.response.data.invited);
            // Each worn bonus id is looked up in SC.wears and counted as legendary or not, then
            // the whole list goes to SC.GC.LoadBonuses.
            if (!string.IsNullOrEmpty(bonuses))
            {
                legendaryWeared = 0;
                specificWeared = 0;

                for (int i = 0; i < bonuses.Split(',').Length; i++)
                {
                    var bonusId = int.Parse(bonuses.Split(',')[i]);
                    var wear = SC.wears.Find(o => o.id == bonusId);

                    if (wear.isLegendary)
                        legendaryWeared++;
                    else
                        specificWeared++;
                }


                SC.GC.LoadBonuses(bonuses.Split(','));
            }

            SC.GC.LoadWears();
            SC.GC.SetWears();
            SC.UpdateSlots();
            UpdateArenaSlots();

            // Mirrors the game controller's wear slots into the profile images; a slot with no
            // sprite or a disabled image hides the matching info image. infoWears may not have
            // more entries than wearsPlaces.
            for (int i = 0; i < infoWears.Count; i++)
            {
                if (SC.GC.wearsPlaces[i].sprite != null)
                {
                    if (SC.GC.wearsPlaces[i].enabled)
                        infoWears[i].sprite = SC.GC.wearsPlaces[i].sprite;
                    else infoWears[i].enabled = false;
                }
                else infoWears[i].enabled = false;
            }

            GetComponent<SingInManager>().waitScreen.SetActive(false);
            // A non-empty token from the answer replaces the saved one, so later requests use the
            // fresh token.
            if (signIn)
            {
                if (!string.IsNullOrEmpty(GetComponent<SingInManager>().serverAnswer.response.data.token))
                    PlayerPrefs.SetString("token", GetComponent<SingInManager>().serverAnswer.response.data.token);

                var currentDay = GetComponent<SingInManager>().serverAnswer.response.data.days_count;
                // A "false" get_bonus means today's login bonus is still unclaimed: all day
                // entries are reset and only the current day is highlighted.
                if (GetComponent<SingInManager>().serverAnswer.response.data.get_bonus == "false")
                {
                    
                    LoginBonus.SetActive(true);
                    foreach (var day in loginBonusDays)
                    {
                        day.SetDayDeactive();
                    }
                    loginBonusDays[currentDay - 1].SetDayActive();                
                    }

                // The loading screen stays up until GameStart hides it; the matchmaking connection
                // uses the displayed nickname as the client name.
                LoadingScreen.SetActive(true);
                ConnectToServer(nickname.text);
            }

            FillNewsList();

            StartTimer();
            StartCoroutine(Updating());
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
            criticalError.SetActive(true);
        }
    }

    /// <summary>
    /// Requests the shop data, polls each frame until the item list is non-empty, then copies it
    /// into SC.wears; if the list stays empty the coroutine keeps waiting.
    /// </summary>
    public IEnumerator Updating()
    {
        GetComponent<SingInManager>().UpdateShop();
        while (GetComponent<SingInManager>().serverAnswer.response.data.items.Count < 1)
        {
            yield return null;
        }

        UpdateShop();
    }

    /// <summary>
    /// Handlers are attached before Connect so that events raised once connected reach them. A
    /// failure to resolve or connect is reported through callError and Ticks is not started.
    /// </summary>
    public void ConnectToServer(string name)
    {
        _mmClient = new MMClient(name);
        _mmClient.OnInviteAccepted = FriendlyMatchAccept;
        _mmClient.OnInviteDeclined = FriendlyMatchReject;
        _mmClient.OnInviteRecieved = FriendlyMatchReceived;
        _mmClient.OnInviteError = FriendlyMatchError;
        _mmClient.OnInviteCreated = SaveCreatedInvite;
        _mmClient.OnInviteCanceled = DeleteInvite;
        try
        {
            // Uses the first resolved address of the game server's host, on port 26000.
            _mmClient.Connect(Dns.GetHostAddresses(new Uri(SingInManager.url).Host)[0], 26000);
            StartCoroutine(Ticks());
        }
        catch (Exception e)
        {
            callError("MM server is offline");
        }
    }

    /// <summary>
    /// Polls the matchmaking client once a second for the life of this object; the tick result is
    /// kept in connected, which OnApplicationQuit checks before disconnecting.
    /// </summary>
    IEnumerator Ticks()
    {
        while (true)
        {
            connected = _mmClient.Tick();
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Called when an invite is cancelled: clears the stored invite and closes whichever request
    /// window is open.
    /// </summary>
    public void DeleteInvite()
    {
        Debug.Log("Delete invite");
        _currentInvite = null;
        if (incomeRequest.gameObject.activeInHierarchy)
            incomeRequest.gameObject.SetActive(false);
        if (sendingRequest.gameObject.activeInHierarchy)
            sendingRequest.gameObject.SetActive(false);
    }

    public void SaveCreatedInvite(Invite invite)
    {
        Debug.Log("Save invite");
        _currentInvite = invite;
    }

    /// <summary>
    /// The other player accepted: the stored invite is dropped and the match starts with the token
    /// from the matchmaking server.
    /// </summary>
    public void FriendlyMatchAccept(string token)
    {
        _currentInvite = null;
        sendingRequest.gameObject.SetActive(false);
        GetComponent<Network>().StartFriendlyMatch(token);
    }

    public void FriendlyMatchReject()
    {
        Debug.Log("Invide rejected");
        sendingRequest.SetActiveWindow(false);
        // Reads the receiver from the stored invite before it is cleared on the next line;
        // swapping the two would lose the name shown in the reject text.
        sendingRequest.SetRejectText(_currentInvite.Receiver.Token);
        _currentInvite = null;
    }

    public void FriendlyMatchError(string error)
    {
        Debug.Log(error);
    }

    public void FriendlyMatchReceived(Invite invite)
    {
        // Only one invite is handled at a time, so an incoming invite while another is pending is
        // declined at once without showing anything.
        if (_currentInvite != null)
        {
            RejectFriendlyRequest(invite);
            return;
        }

        Debug.Log("Invite from " + invite.Sender.Token);
        _currentInvite = invite;
        incomeRequest.gameObject.SetActive(true);
        incomeRequest.SetRequestText(invite.Sender.Token);
    }


    public void SendFriendlyRequest(string name)
    {
        try
        {
            // The previous invite is dropped here; SaveCreatedInvite stores the new one when the
            // matchmaking client reports it created.
            _currentInvite = null;
            Debug.Log("Send request to " + name);
            _mmClient.CreateInvite(name);
            sendingRequest.gameObject.SetActive(true);
            sendingRequest.SetActiveWindow(true);
        }
        catch (Exception e)
        {
            callError("You are not connected, please, restart the game");
        }
    }

    /// <summary>
    /// Declines the stored invite and clears it; assumes an invite is pending.
    /// </summary>
    public void RejectFriendlyRequest()
    {
        Debug.Log("Trying to reject invite with token: " + _currentInvite.Token);
        _mmClient.DeclineInvite(_currentInvite.Token);
        sendingRequest.gameObject.SetActive(false);
        _currentInvite = null;
    }

    /// <summary>
    /// With an invite given, only that invite is declined and the stored one is kept; with null,
    /// the stored invite is declined and the request window closes, but _currentInvite is not
    /// cleared.
    /// </summary>
    public void RejectFriendlyRequest(Invite invite)
    {
        if (invite != null)
        {
            _mmClient.DeclineInvite(invite.Token);
        }
        else
        {
            _mmClient.DeclineInvite(_currentInvite.Token);
            sendingRequest.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Accepts the stored invite; the match itself starts from the matchmaking callback, not here.
    /// </summary>
    public void AcceptFriendlyRequest()
    {
        Debug.Log("Accept request");
        _mmClient.AcceptInvite(_currentInvite.Token);
        sendingRequest.gameObject.SetActive(false);
    }

    /// <summary>
    /// Guards against no pending invite, unlike the reject and accept paths.
    /// </summary>
    public void CancelFriendlyRequest()
    {
        Debug.Log("Cancel invite");
        if (_currentInvite != null) _mmClient.CancelInvite(_currentInvite.Token);
        sendingRequest.gameObject.SetActive(false);
    }


    /// <summary>
    /// Refreshes the chat history every 5 seconds while the chat flag is on; the loop ends at the
    /// first check after the flag goes off.
    /// </summary>
    private IEnumerator UpdatingChat()
    {
        while (isActiveChat)
        {
            yield return new WaitForSeconds(5);
            UpdateChat();
        }
    }

    /// <summary>
    /// Resets every star to empty, then sets rank and fills stars from exp.
    /// </summary>
    public void CalculateExp()
    {
        foreach (GameObject s in stars)
        {
            s.GetComponent<Image>().sprite = EmptyStar;
        }

        foreach (Image stat in statisticStars)
        {
            stat.sprite = EmptyStar;
        }

        // Rank is whole units of 25 exp: exp 63 gives rank 2.
        float a = exp / 25;
        rank = (int) a;

        level.text = LocManager.GetLoc(45) + " " + ((int) a);

        statisticRank.text = ((int) a) + " " + LocManager.GetLoc(38);

        // Stars are the remainder in units of 5, rounded up by the loop test i < a: exp 63 leaves
        // 13, a = 2.6, so stars 0 to 2 are filled. Since the remainder is below 25, at most five
        // stars are filled, so both star lists need five entries.
        a = exp % 25 / 5;
        for (int i = 0; i < a; i++)
        {
            stars[i].GetComponent<Image>().sprite = goldStar;
            statisticStars[i].sprite = goldStar;
        }
    }

    /// <summary>
    /// Hides every registered window, then shows the named one; an unknown name leaves all windows
    /// hidden.
    /// </summary>
    public void LoadUI(string UIName)
    {
        UnloadAllWindow();
        switch (UIName)
        {
            case "Autorisation":
                autorise.SetActive(true);
                Debug.Log("autorise");
                break;
            case "RStore":
                RStore.SetActive(true);
                break;
            case "Arena":
                Arena.SetActive(true);
                break;
            case "Setup":
                Setup.SetActive(true);
                break;
            case "Closed":
                Closed.SetActive(true);
                break;
            case "Shop":
                shop.SetActive(true);
                break;
            case "Profile":
                profile.SetActive(true);
                break;
        }
    }

    public void UnloadAllWindow()
    {
        for (int i = 0; i < UIWindows.Count; i++)
        {
            UIWindows[i].SetActive(false);
        }
    }

    /// <summary>
    /// The new name is sent upper-cased and unescaped; on success Send stores the full answer and
    /// reruns UpdateStats.
    /// </summary>
    public void NameSet(InputField Name)
    {
        currentState = State.ChangeName;
        string _url = url + "changeName?token=" + PlayerPrefs.GetString("token") + "&name=" + Name.text.ToUpper();
        StartCoroutine(Send(_url));
    }

    /// <summary>
    /// Fades the black overlay from opaque to clear over about one second, then hides it so it no
    /// longer blocks input.
    /// </summary>
    IEnumerator StartFade()
    {
        blackScreen.gameObject.SetActive(true);
        float opacity = 1f;
        blackScreen.color = new Color(0, 0, 0, opacity);
        while (opacity > 0)
        {
            opacity -= Time.deltaTime;
            blackScreen.color = new Color(0, 0, 0, opacity);
            yield return null;
        }

        blackScreen.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the main menu with a fade-in; the daily-bonus music plays only if UpdateStats opened
    /// the login bonus window.
    /// </summary>
    public void GameStart()
    {
        StartCoroutine(StartFade());
        LoadingScreen.SetActive(false);
        MainMenu.SetActive(true);
        PlayerInfo.SetActive(true);
        playerBalance.SetActive(true);
        MenuPrefab.SetActive(true);
        if (LoginBonus.activeInHierarchy)
            SoundManager.instance.GetSoundController("fortune_wheel").PlayTrack("daily_bonus", 0f, -1);

    }

    /// <summary>
    /// The coroutine runs up to its first yield before UnloadAllWindow closes the windows.
    /// </summary>
    public void LoginBonusPick()
    {
        StartCoroutine(PickBonus());
        UnloadAllWindow();
    }

    /// <summary>
    /// Claims the login bonus; a successful answer replaces serverAnswer and refreshes the UI
    /// without reconnecting. Error "21" opens the critical error panel, other errors show their
    /// text, and a parse failure is treated as critical.
    /// </summary>
    IEnumerator PickBonus()
    {
        GetComponent<SingInManager>().waitScreen.SetActive(true);
        var urlForSend = url + "pickBonus" + "?token=" + PlayerPrefs.GetString("token");
        Debug.Log(urlForSend.Split('?')[0]);
        WWW www = new WWW(urlForSend);
        yield return www;
        while (!www.isDone)
            yield return null;
        if (!string.IsNullOrEmpty(www.text))
        {
            Debug.Log(www.text);
            try
            {
                // serverAnswer is replaced before the error check, so even an error answer becomes
                // the stored answer.
                GetComponent<SingInManager>().serverAnswer =
                    JsonUtility.FromJson<SingInManager.ServerAnswer>(www.text);
                if (SingInManager.CheckError(www.text) == "0")
                {
                    if (GetComponent<SingInManager>().serverAnswer.response.success == "true")
                    {
                        GetComponent<SingInManager>().waitScreen.SetActive(false);
                        UpdateStats(false);
                    }
                }
                else if (SingInManager.CheckError(www.text) == "21")
                {
                    GetComponent<SingInManager>().waitScreen.SetActive(false);
                    criticalError.SetActive(true);
                }
                else
                {
                    GetComponent<SingInManager>().waitScreen.SetActive(false);
                    callError(GetComponent<SingInManager>().serverAnswer.response.errortext);
                }
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
                GetComponent<SingInManager>().waitScreen.SetActive(false);
                criticalError.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Exit builds its URL before the token is deleted here, so the exit request still carries it;
    /// the scene then reloads without waiting for the reply.
    /// </summary>
    public void ReloadGame()
    {
        Exit();
        PlayerPrefs.DeleteKey("token");
        SceneManager.LoadScene("Menu");
    }

    /// <summary>
    /// Feeds the chat with random phrases, names and ranks 0 to 29 every 3 seconds. Before each new
    /// message the oldest entries are destroyed down to 10, so the panel holds at most 11 right
    /// after an addition.
    /// </summary>
    public IEnumerator ChatActivity()
    {
        while (true)
        {
            if (chatHistory.Count > 10)
            {
                while (chatHistory.Count > 10)
                {
                    GameObject removableMsg = chatHistory[0].gameObject;
                    chatHistory.Remove(removableMsg);
                    Destroy(removableMsg);
                }
            }

            yield return new WaitForSeconds(3);
            GameObject msg = Instantiate(message, chat, false);
            msg.GetComponent<ChatMessage>().UIC = this;
            // Each new message is placed first among its siblings, so the newest shows at the top.
            msg.transform.SetSiblingIndex(0);
            msg.GetComponent<ChatMessage>().messageText.text = msg.GetComponent<ChatMessage>().phrases[Random.Range(0, msg.GetComponent<ChatMessage>().phrases.Count)];
            msg.GetComponent<ChatMessage>().nickname.text = msg.GetComponent<ChatMessage>().names[Random.Range(0, msg.GetComponent<ChatMessage>().names.Count)];
            msg.GetComponent<ChatMessage>().rank.text = Random.Range(0, 30).ToString();
            chatHistory.Add(msg);
        }
    }

    /// <summary>
    /// Messages shorter than two characters are not sent. The text is URL-escaped and stamped with
    /// Unix seconds; the reply is the chat history, which SetChatMessages redraws.
    /// </summary>
    public void SendMessage()
    {
        currentState = State.Chat;
        if (chatInput.text.Length > 1)
        {
            // Seconds since 1970-01-01 UTC, truncated to int.
            int timestamp = (int) (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            string _url = url + "chat?token=" + PlayerPrefs.GetString("token") + "&msg=" +
                          WWW.EscapeURL(chatInput.text) + "&time=" + timestamp;
            StartCoroutine(Send(_url));
            chatInput.text = string.Empty;
        }
    }

    /// <summary>
    /// Sends one GET request and handles its reply according to the state captured at start. A
    /// reply whose error code is not "0" shows its error text, or the critical error panel for
    /// "21"; exceptions in handling are only logged.
    /// </summary>
    IEnumerator Send(string url)
    {
        State state = currentState; // состояние этого запроса: пока ждём ответ, другой запрос может сменить currentState
        // Chat requests run in the background without the wait screen; every other request covers
        // the UI until its reply arrives.
        if (currentState != State.Chat)
        {
            GetComponent<SingInManager>().waitScreen.SetActive(true);
        }

        WWW www = new WWW(url);

        Debug.Log(url.Split('?')[0]);


        yield return www;
        while (!www.isDone)
        {
            yield return null;
        }
        // Restoring the captured state overwrites any newer value, but each in-flight request
        // holds its own copy, so their replies are still routed correctly.
        currentState = state;


        Debug.Log(www.text);


        try
        {
            if (SingInManager.CheckError(www.text) == "0")
            {
                GetComponent<SingInManager>().waitScreen.SetActive(false);
                Debug.Log(111);
                if (currentState == State.Chat)
                {
                    SetChatMessages(www.text);
                }
                else if (currentState == State.Requests)
                {
                    ParceRequests(www.text);
                }
                else if (currentState == State.Friends)
                {
                    ParceFriends(www.text);
                }
                else if (currentState == State.AddFriend)
                {
                    var b = JsonUtility.FromJson<SingInManager.ServerAnswer>(www.text);
                    if (b.response.success == "false")
                    {
                        Debug.Log("Can't add, try again");
                    }
                }
                else if (currentState == State.AcceptRequest)
                {
                    var b = JsonUtility.FromJson<SingInManager.ServerAnswer>(www.text);
                    if (b.response.success == "true")
                    {
                        // After accepting, the request list is fetched again so the accepted entry
                        // disappears.
                        GetRequestList();
                    }
                }
                else if (currentState == State.DeleteFriend)
                {
                    var b = JsonUtility.FromJson<SingInManager.ServerAnswer>(www.text);
                    if (b.response.success == "true")
                    {
                        GetFriendList();
                    }
                }
                else if (currentState == State.RejectRequest)
                {
                    var b = JsonUtility.FromJson<SingInManager.ServerAnswer>(www.text);
                    if (b.response.success == "true")
                    {
                        // After a rejection the friend list is fetched, not the request list, so
                        // the screen switches to friends.
                        GetFriendList();
                    }
                }
                else if (currentState == State.ChangeName)
                {
                    // The name change answer carries full player data, so it replaces serverAnswer
                    // and UpdateStats redraws everything.
                    GetComponent<SingInManager>().serverAnswer =
                        JsonUtility.FromJson<SingInManager.ServerAnswer>(www.text);
                    UpdateStats(false);
                }

                else if (currentState == State.Top)
                {
                    Debug.Log(5);
                    // Only the top list is copied into the stored answer, so the rest of the
                    // sign-in data stays intact.
                    GetComponent<SingInManager>().serverAnswer.response.data.top =
                        JsonUtility.FromJson<SingInManager.ServerAnswer>(www.text).response.data.top;
                    FillTop();
                }
                else if (currentState == State.Exit)
                {
                    PlayerPrefs.DeleteKey("token");
                    SceneManager.LoadScene("Menu");
                }
                else if (currentState == State.Search)
                {
                    ParceSearchResult(www.text);
                }
                else if (currentState == State.CollectBonus)
                {
                    var b = JsonUtility.FromJson<SingInManager.ServerAnswer>(www.text);
                    if (b.response.success == "true")
                    {
                        // An item bonus marks the wear bought, plays the reward animation and
                        // reloads the shop; any other bonus type credits value as coins.
                        if (b.response.data.bonus == "item")
                        {
                            SC.FindWearById(b.response.data.value).bought = true;
                            reward.sprite = SC.FindWearById(b.response.data.value).Sprite;
                            GetComponent<Animator>().Rebind();
                            GetComponent<Animator>().SetTrigger("Show");
                            SoundManager.instance.GetSoundController("fortune_wheel").PlayTrack("win", 0f, -1);
                            StartCoroutine(Updating());
                        }
                        else
                        {
                            money += b.response.data.value;
                            callError("Уже имеющийся бонус обменян на " + b.response.data.value + " монет");
                        }

                        // After a collection the next bonus is 24 hours away: 86400 seconds for
                        // BonusTime.
                        _interval = "24:00:00";
                        StartTimer();
                    }
                    else
                    {
                        callError(b.response.errortext);
                    }
                }
                else if (currentState == State.BuyKey)
                {
                    var b = JsonUtility.FromJson<SingInManager.ServerAnswer>(www.text);
                    if (b.response.success == "true")
                    {
                        _keys_count = b.response.data.keys;
                        callError("Куплено: Ключ разблокировки");
                    }
                    else
                    {
                        callError(b.response.errortext);
                    }
                }
                else if (currentState == State.EnterInvite)
                {
                    var a = JsonUtility.FromJson<SingInManager.ServerAnswer>(www.text);
                    if (a.response.success == "true")
                    {
                        GetComponent<SingInManager>().serverAnswer = a;
                        UpdateStats(false);
                        callError("Успешно");
                        inviteWindow.SetActive(false);
                    }
                    else
                    {
                        callError(a.response.errortext);
                    }
                }
            }
            else
            {
                GetComponent<SingInManager>().waitScreen.SetActive(false);
                if (SingInManager.CheckError(www.text) == "21")
                {
                    criticalError.SetActive(true);
                }
                else
                    callError(JsonUtility.FromJson<SingInManager.ServerAnswer>(www.text).response.errortext);
            }
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }

        yield return null;
    }


    /// <summary>
    /// Destroys the previous leaderboard rows and creates one per entry in the stored top list,
    /// numbered from 1, showing name and wins.
    /// </summary>
    private void FillTop()
    {
        for (int i = 0; i < topPlaces.Count; i++)
        {
            Destroy(topPlaces[i]);
        }
        topPlaces.Clear();

        for (int i = 0; i < GetComponent<SingInManager>().serverAnswer.response.data.top.Count; i++)
        {
            var obj = Instantiate(topPlacePrefab, top);
            topPlaces.Add(obj);
            obj.transform.localScale = Vector3.one;
            obj.GetComponent<PlayerTop>().position.text = (i + 1).ToString();
            obj.GetComponent<PlayerTop>().nickname.text = GetComponent<SingInManager>().serverAnswer.response.data
                .top[i].name;
            obj.GetComponent<PlayerTop>().scores.text = GetComponent<SingInManager>().serverAnswer.response.data
                .top[i].wins;
        }
    }

    /// <summary>
    /// The top request carries no token; its reply is merged into serverAnswer by Send.
    /// </summary>
    public void GetTop()
    {
        currentState = State.Top;
        string _url = url + "top";
        StartCoroutine(Send(_url));
    }

    /// <summary>
    /// Each call flips the chat flag; polling starts only when the flag is on afterwards, and a
    /// running UpdatingChat loop stops after the flag goes off.
    /// </summary>
    public void OpenChat()
    {
        isActiveChat = true;
        Debug.Log(_isActiveChat);
        if (!_isActiveChat)
            return;
        StartCoroutine(UpdatingChat());
    }

    public void UpdateChat()
    {
        currentState = State.Chat;
        string _url = url + "getHistory";
        StartCoroutine(Send(_url));
    }

    /// <summary>
    /// The reply replaces serverAnswer, fills the friend and request counters, and builds a row per
    /// friend with online status and buttons for a friendly match and removal.
    /// </summary>
    private void ParceFriends(string json)
    {
        ClearList();

        var d = GetComponent<SingInManager>();
        d.serverAnswer = JsonUtility.FromJson<SingInManager.ServerAnswer>(json);
        friendsCount = d.serverAnswer.response.data.friend.Count;
        if (friendsCount < 1)
        {
            noFriends.text = LocManager.GetLoc(8);
        }
        else
        {
            noFriends.text = String.Empty;
        }

        requestsCount = d.serverAnswer.response.data.request.Count;

        foreach (var friend in d.serverAnswer.response.data.friend)
        {
            var F = Instantiate(friendPrefab, friendsField).GetComponent<Friend>();
            F.transform.localScale = Vector3.one;
            F.friendName.text = friend.name;
            // Friend rank uses the same 25-exp step as CalculateExp: exp "130" shows 5.
            F.friendRank.text = (int.Parse(friend.exp) / 25).ToString();
            F.ChangeStatus(friend.online);
            F.ButtonActive(friend.online);
            // Each foreach iteration captures its own friend, so every row's buttons act on that
            // row's name.
            F.friendlyMatch.onClick.AddListener(() => { SendFriendlyRequest(friend.name); });
            F.deleteFriend.onClick.AddListener(() => { DeleteFriend(friend.name); });
            friendsList.Add(F);
        }
    }

    /// <summary>
    /// Same response shape as the friend list, but builds request rows from the request list; the
    /// counters are left unchanged.
    /// </summary>
    private void ParceRequests(string json)
    {
        ClearList();
        var d = GetComponent<SingInManager>();
        d.serverAnswer = JsonUtility.FromJson<SingInManager.ServerAnswer>(json);
        if (d.serverAnswer.response.data.request.Count < 1)
        {
            noFriends.text = LocManager.GetLoc(9);
        }
        else
        {
            noFriends.text = String.Empty;
        }

        foreach (var f in d.serverAnswer.response.data.request)
        {
            var rq = Instantiate(requestPrefab, friendsField).GetComponent<Friend>();
            rq.transform.localScale = Vector3.one;
            rq.friendName.text = f.name;
            rq.friendRank.text = (int.Parse(f.exp) / 25).ToString();
            rq.ChangeStatus(f.online);

            // The buttons pass the row's name label, and AcceptRequest and RejectRequest read its
            // text when clicked.
            rq.GetComponent<Request>().accept.onClick
                .AddListener(() => { AcceptRequest(rq.friendName); });
            rq.GetComponent<Request>().reject.onClick
                .AddListener(() => { RejectRequest(rq.friendName); });
            friendsList.Add(rq);
        }
    }
    
    /// <summary>
    /// Builds one search row per user found, each with an add-friend button bound to that user's
    /// name.
    /// </summary>
    private void ParceSearchResult(string json)
    {
        ClearList();

        var d = GetComponent<SingInManager>();
        d.serverAnswer = JsonUtility.FromJson<SingInManager.ServerAnswer>(json);

        foreach (var friend in d.serverAnswer.response.data.users)
        {
            var F = Instantiate(searchResultPrefab, friendsField).GetComponent<Friend>();
            F.transform.localScale = Vector3.one;
            F.friendName.text = friend.name;
            F.friendRank.text = (int.Parse(friend.exp) / 25).ToString();
            F.ChangeStatus(friend.online);
            F.add.onClick.AddListener(() => { AddFriend(friend.name); });
            friendsList.Add(F);
        }
    }

    /// <summary>
    /// The friend, request and search rows all share friendsList and friendsField, so every list
    /// refresh starts by destroying the previous rows.
    /// </summary>
    public void ClearList()
    {
        for (int i = 0; i < friendsList.Count; i++)
        {
            Destroy(friendsList[i].gameObject);
        }

        friendsList.Clear();
    }

    /// <summary>
    /// The name goes into the URL unescaped.
    /// </summary>
    public void AcceptRequest(Text name)
    {
        currentState = State.AcceptRequest;
        string _url = url + "acceptfriendrequest?token=" + PlayerPrefs.GetString("token") + "&name=" + name.text;
        StartCoroutine(Send(_url));
    }

    public void RejectRequest(Text name)
    {
        currentState = State.RejectRequest;
        string _url = url + "rejectfriendrequest?token=" + PlayerPrefs.GetString("token") + "&name=" + name.text;
        StartCoroutine(Send(_url));
    }

    public void AddFriend(Text name)
    {
        currentState = State.AddFriend;
        string _url = url + "addfriend?token=" + PlayerPrefs.GetString("token") + "&name=" + name.text;
        StartCoroutine(Send(_url));
    }

    public void AddFriend(string name)
    {
        currentState = State.AddFriend;
        string _url = url + "addfriend?token=" + PlayerPrefs.GetString("token") + "&name=" + name;
        StartCoroutine(Send(_url));
    }

    public void DeleteFriend(string name)
    {
        currentState = State.DeleteFriend;
        string _url = url + "deletefriend?token=" + PlayerPrefs.GetString("token") + "&name=" + name;
        StartCoroutine(Send(_url));
    }

    public void GetFriendList()
    {
        currentState = State.Friends;
        string _url = url + "friendslist?token=" + PlayerPrefs.GetString("token");
        StartCoroutine(Send(_url));
    }

    /// <summary>
    /// Same friendslist endpoint as GetFriendList; only the Requests state makes Send parse the
    /// reply as requests.
    /// </summary>
    public void GetRequestList()
    {
        currentState = State.Requests;
        string _url = url + "friendslist?token=" + PlayerPrefs.GetString("token");
        StartCoroutine(Send(_url));
    }

    /// <summary>
    /// Names shorter than three characters are refused locally without a request.
    /// </summary>
    public void SearchPlayers(InputField input)
    {
        if (input.text.Length > 2)
        {
            currentState = State.Search;
            string _url = url + "find_friend?token=" + PlayerPrefs.GetString("token") + "&name=" + input.text;
            StartCoroutine(Send(_url));
        }
        else
        {
            callError("Введите минимум 3 символа");
        }
    }

    /// <summary>
    /// Replaces the whole chat panel with the server history. Each message is inserted at the top,
    /// so the last entry in the history ends up first.
    /// </summary>
    private void SetChatMessages(string json)
    {
        foreach (var obj in chatHistory)
        {
            Destroy(obj);
        }

        chatHistory.Clear();

        var a = JsonUtility.FromJson<SingInManager.ServerAnswer>(json);
        Debug.Log(a.response.data.chat_history.Count);
        for (int i = 0; i < a.response.data.chat_history.Count; i++)
        {
            GameObject msg = Instantiate(message, chat, false);
            msg.GetComponent<ChatMessage>().UIC = this;
            msg.transform.SetSiblingIndex(0);
            msg.GetComponent<ChatMessage>().messageText.text = a.response.data.chat_history[i].msg;
            msg.GetComponent<ChatMessage>().nickname.text = a.response.data.chat_history[i].name;
            msg.GetComponent<ChatMessage>().rank.text = (int.Parse(a.response.data.chat_history[i].exp) / 25).ToString();
            msg.GetComponent<ChatMessage>().addFriend.onClick.AddListener(() =>
            {
                AddFriend(msg.GetComponent<ChatMessage>().nickname);
            });
            // The player's own messages hide the info button, so the add-friend option is not
            // offered for oneself.
            if (nickname.text == a.response.data.chat_history[i].name)
            {
                msg.GetComponent<ChatMessage>().infoButton.SetActive(false);
            }

            chatHistory.Add(msg);
        }
    }

    /// <summary>
    /// Shows all rows, then hides those whose name lacks the typed text; the match is
    /// case-sensitive and empty input shows everything.
    /// </summary>
    public void SearchFriends(InputField input)
    {
        foreach (var fr in friendsList)
        {
            fr.gameObject.SetActive(true);
        }

        foreach (var fr in friendsList.FindAll(fr => !fr.friendName.text.Contains(input.text)))
        {
            fr.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Copies price, labels, descriptions and requirements from the server items onto the matching
    /// SC.wears entries. An exception for one item is logged with its id and the loop moves on.
    /// </summary>
    public void UpdateShop()
    {
        if (GetComponent<SingInManager>().serverAnswer.response.data.items.Count > 0)
            foreach (var item in GetComponent<SingInManager>().serverAnswer.response.data.items)
            {
                try
                {
                    var wear = SC.wears.Find(wr => wr.id == item.id);
                    wear.price = item.price;
                    wear.label_ru = item.label_ru;
                    wear.label_en = item.label_en;
                    wear.description_ru = item.description_ru;
                    wear.description_en = item.description_en;
                    wear.req_rank = item.req_rank;
                    wear.req_items = item.req_items.ToList();
                    // Zero ids are removed from the required items.
                    wear.req_items.RemoveAll(o => o == 0);
                }
                catch (Exception e)
                {
                    Debug.Log("Error with item id = " + item.id);
                }
            }
    }

    /// <summary>
    /// Old news objects are destroyed only when both the old and new lists are non-empty; then one
    /// object per new item is added at the top, so later items appear first.
    /// </summary>
    public void FillNewsList()
    {
        if (allNews.Count > 0 && GetComponent<SingInManager>().serverAnswer.response.data.news.Count > 0)
        {
            foreach (var individualNews in allNews)
            {
                Destroy(individualNews.gameObject);
            }

            allNews.Clear();
        }

        foreach (SingInManager.News n in GetComponent<SingInManager>().serverAnswer.response.data.news)
        {
            var newsObj = Instantiate(newsPrefab, newsList, false);
            newsObj.GetComponent<News>().SetNewsInfo(n.type, n.title, n.text);
            newsObj.transform.SetSiblingIndex(0);

            allNews.Add(newsObj.GetComponent<News>());
        }
    }

    /// <summary>
    /// Formats seconds as hh:mm:ss: 3725 gives h = 1, m = 2, s = 5, so "01:02:05".
    /// </summary>
    public string ConvertSeconds(float time)
    {
        var h = (int) time / 3600;
        float m = (int) (time - h * 3600) / 60;
        float s = (time - h * 3600) % 60;

        return string.Format("{0:00}:{1:00}:{2:00}", h, m, s);
    }

    /// <summary>
    /// Parses "h:m:s" into seconds: "24:00:00" gives 86400. Fewer parts fill the leading slots, so
    /// "5:30" reads as 5 h 30 min = 19800. Null, non-numeric input or more than three parts returns
    /// 0.
    /// </summary>
    public int ConvertTimeToSeconds(string time)
    {
        var st = new int[3];
        try
        {
            for (int i = 0; i < time.Split(':').Length; i++)
            {
                st[i] = int.Parse(time.Split(':')[i]);
            }

            return st[0] * 3600 + st[1] * 60 + st[2];
        }
        catch
        {
            return 0;
        }
    }

    /// <summary>
    /// Hides the first specificCount arena slots, fills one slot per worn bonus in order, and saves
    /// the ids as a comma-terminated list such as "4,9," under the "bonuses" key. SC.GC.bonuses may
    /// not outnumber arenaSlots.
    /// </summary>
    public void UpdateArenaSlots()
    {
        string bonuses = String.Empty;
        for (int i = 0; i < SC.specificCount; i++)
        {
            arenaSlots[i].enabled = false;
        }

        for (int i = 0; i < SC.GC.bonuses.Count; i++)
        {
            var w = SC.wears.Find(wr => wr.id == SC.GC.bonuses[i]).Sprite;
            arenaSlots[i].sprite = w;
            arenaSlots[i].enabled = true;
            bonuses += SC.GC.bonuses[i] + ",";
        }

        PlayerPrefs.SetString("bonuses", bonuses);
    }
    /// <summary>
    /// Fires the button's click handlers as if it had been pressed.
    /// </summary>
    public void CallButton(Button button)
    {
        button.onClick.Invoke();
    }

    /// <summary>
    /// Stopping the previous countdown first keeps a single BonusTime running, so repeated calls do
    /// not make several coroutines write to the label.
    /// </summary>
    public void StartTimer()
    {
        
        if (waitCollect != null) StopCoroutine(waitCollect);
        waitCollect = StartCoroutine(BonusTime());
        
    }
    /// <summary>
    /// Disables the bonus button and counts down once per second from _interval; an unparseable
    /// interval gives 0 and re-enables the button at once with the localized ready text.
    /// </summary>
    IEnumerator BonusTime()
    {
        
        bonusTimer.transform.parent.GetComponent<Button>().interactable = false;
        int timer = ConvertTimeToSeconds(_interval);
        while (timer > 0)
        {
            bonusTimer.text = ConvertSeconds(timer);
            yield return new WaitForSeconds(1);
            timer--;
        }

        bonusTimer.transform.parent.GetComponent<Button>().interactable = true;
        bonusTimer.text = LocManager.GetLoc(31);
    }

    public void CollectEverydayBonus()
    {
        currentState = State.CollectBonus;
        string _url = url + "collect/every_day_bonus?token=" + PlayerPrefs.GetString("token");
        StartCoroutine(Send(_url));
    }

    public void BuyKey()
    {
        currentState = State.BuyKey;
        string _url = url + "buykey?token=" + PlayerPrefs.GetString("token");
        StartCoroutine(Send(_url));
    }

    /// <summary>
    /// The send button is enabled only for a six-character code that differs, ignoring case, from
    /// the player's own code.
    /// </summary>
    public void CheckInviteCode(InputField field)
    {
        if (field.text.Length == 6)
        {
            if (field.text.ToUpper() != inviteCodeText.text.ToUpper())
                sendInviteButton.interactable = true;
            else
            {
                sendInviteButton.interactable = false;
            }
        }
        else
        {
            sendInviteButton.interactable = false;
        }
    }

    /// <summary>
    /// The code is sent upper-cased; on success Send stores the returned data, reruns UpdateStats
    /// and closes the invite window.
    /// </summary>
    public void EnterInvite(InputField field)
    {
        currentState = State.EnterInvite;
        string _url = url + "invitecode?token=" + PlayerPrefs.GetString("token") + "&code=" + field.text.ToUpper();
        StartCoroutine(Send(_url));
    }

    /// <summary>
    /// Copies the label's text through the Clipboard helper.
    /// </summary>
    public void CopyInviteCode(Text text)
    {
        Clipboard.Set(text.text);
    }
}
