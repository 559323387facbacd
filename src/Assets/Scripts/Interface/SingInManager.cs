/*
 * Handles the login screen: registration, password sign-in, sign-in by saved token, checking
 * whether a login is taken, changing the password, and refreshing stats and the shop. Each public
 * action checks its input fields, sets currentState and calls Send, which runs SendCor to fetch a
 * GET URL and parse the JSON reply into ServerAnswer. SendCor reads currentState only when the
 * reply arrives and picks the handler from it, so a second request started before the first
 * returns changes how the first reply is handled. A successful registration stores the returned
 * token and chains straight into AutoSignIn. Profiles are sent as Base64 of their UTF-8 JSON.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SingInManager : MonoBehaviour
{
    /// <summary>
    /// Panel for the login window; nothing in this class reads it.
    /// </summary>
    public GameObject autorisation; // параметры окна авторизации
    public InputField regLogin; // строка логина при регистрации
    public InputField regPassword; // строка пароля при регистрации
    public InputField confirmPassword; // поле подтверждения пароля при регистрации
    public InputField signLogin; // строка логина при входе
    public InputField signPassword; // строка пароля при входе
    public InputField oldPassword; // строка ввода старого пароля
    public InputField newPassword; // строка ввода нового пароля
    public InputField changeConfirm; // строка подтверждения нового пароля
    public Button registerButton; // кнопка подтверждения регистрации
    public Button loginButton; // кнопка публи входа
    /// <summary>
    /// Shown while a request is in flight and hidden by SendCor once a reply is handled; on an
    /// empty reply SendCor calls ShowWarnig on it instead.
    /// </summary>
    public Waiting waitScreen; // окно ожидания
    /// <summary>
    /// Holds the hash code of the encoded sign-in profile as text; SignIn sets it but never sends
    /// it.
    /// </summary>
    public string test; // строка теста формирования запроса

    public string crypts; // строка криптованной сериализированной в json строки сохраннных параметров
    public byte[] bytes; // буфер для хранения Unicode закодированных байтов json строки

    bool secured; // защищен ли пользователей
    public Profile profile; // переменная для данных пользователя
    /// <summary>
    /// Filled by the editor-only Crypt menu command with the decoded copy of profile, so the round
    /// trip can be checked in the Inspector.
    /// </summary>
    public Profile result;
    /// <summary>
    /// Last parsed reply, kept in a field so other code can read it after SendCor finishes; it is
    /// set to null before each parse.
    /// </summary>
    public ServerAnswer serverAnswer;
    /// <summary>
    /// Base address; every endpoint path and query string is appended to it.
    /// </summary>
    public static string url = "http://203.0.113.10/api"; // публичный IP адрес сервера
    /// <summary>
    /// Shared between the public request methods and SendCor, which picks the reply handler from
    /// it.
    /// </summary>
    State currentState;
    /// <summary>
    /// Registration window passed to Registration, kept so SendCor can hide it after a successful
    /// registration.
    /// </summary>
    GameObject regWin;

    /// <summary>
    /// Plain class without [Serializable], so JsonUtility will not fill it.
    /// </summary>
    public class PlayerInfo // криптованный класс информации о пользователе
    {
        public string token;
        public string boughtItems;
        public string wearedItems;
    }
    [Serializable]
    public class ServerAnswer
    {
        public Response response = new Response();
    }
    [Serializable]
    public class Response
    {
        public string success;
        public string errorcode;
        public string errortext;
        public Data data = new Data();
    }
    [Serializable]
    public class Message
    {
        public string msg;
        public string exp;
        public string name;
    }
    [Serializable]
    public class Friends
    {
        public string msg;
        public string exp;
        public string name;
    }
    [Serializable]
    public class Requests
    {
        public string name;
        public string exp;
        public bool online;
    }
    [Serializable]
    public class friend
    {
        public string name;
        public string exp;
        public bool online;
    }
    [Serializable]
    public class TopPlace
    {
        public string name;
        public string wins;
    }
    [Serializable]
    public class ShopItem
    {
        public string label_ru;
        public string label_en;
        public string description_ru;
        public string description_en;
        public int id;
        public int price;
        public int req_rank;
        public int[] req_items;
    }
    [Serializable]
    public class Player1
    {
        public string name;
        public string exp;
        public string weared_wears;
        public string weared_bonuses;
    }
    [Serializable]
    public class Player2
    {
        public string name;
        public string exp;
        public string weared_wears;
        public string weared_bonuses;
    }
    [Serializable]
    public class News
    {
        public int type;
        public string title;
        public string text;
    }
    [Serializable]
    public class Rewards
    {
        public string gold_for_win;
        public string gold_for_lose;
        public string exp_for_win;
        public string exp_for_lose;
    }
    [Serializable]
    public class Data
    {
        public string bonus;
        public int value;
        public string name;
        public int exp;
        public int money;
        public int gems;
        public int wins;
        public int keys;
        public int loses;
        public int deserted;
        public string get_bonus;
        public int days_count;
        public string bought_items;
        public string weared_wears;
        public string weared_bonuses;
        public string token;
        public string sector_id;
        public string free_fortune;
        public string item_id;
        public List<Message> chat_history = new List<Message>();
        public List<Requests> request = new List<Requests>();
        public List<friend> friend = new List<friend>();
        public List<TopPlace> top = new List<TopPlace>();
        public List<ShopItem> items = new List<ShopItem>();
        public Player1 player1;
        public Player2 player2;
        public List<News> news = new List<News>();
        public List<friend> users = new List<friend>();
        public int slots;
        public string interval;
        public Rewards rewards;
        public string invite_code;
        public int invite_money;
        public bool invited;
    }

    [Serializable]
    public class Profile // класс с информацие користователя
    {
        public string login; // имя пользователя
        public string password; // пароль пользователя
    }
    /// <summary>
    /// Which request is in flight; SendCor picks its reply handler from this.
    /// </summary>
    enum State
    {
        Register,
        AutoSignIn,
        SignIn,
        CheckLogin,
        PasswordChange,
        UpdateStats,
        UpdateShop
    }

    /// <summary>
    /// Editor context-menu helper: logs the encoded profile and decodes it again into result.
    /// </summary>
    [ContextMenu("Crypt profile")]
    void Crypt()
    {
        Debug.Log(Crypt(profile));
        result = Decrypt(Crypt(profile));
    }

    /// <summary>
    /// Allows both landscape orientations and switches the screen to auto-rotation.
    /// </summary>
    void Awake()
    {
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        Screen.orientation = ScreenOrientation.AutoRotation;
    }

    public string Crypt(Profile profile)
    {
        return CryptProfile(profile);
    }

    public Profile Decrypt(string crypt)
    {
        return DecryptProfile(crypt);
    }

    /// <summary>
    /// Serialises to JSON, encodes as UTF-8 and then Base64, e.g. login "ABCD" and password
    /// "secret1" become the Base64 of {"login":"ABCD","password":"secret1"}.
    /// </summary>
    string CryptProfile(Profile profile)
    {
        return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("" + JsonUtility.ToJson(profile)));
    }

    /// <summary>
    /// Reverses CryptProfile; a string that isn't valid Base64 makes Convert.FromBase64String throw
    /// a FormatException.
    /// </summary>
    Profile DecryptProfile(string crypt)
    {
        return JsonUtility.FromJson<Profile>(System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(crypt)));
    }

    /// <summary>
    /// Checks run in order and stop at the first failure, so only one problem is flagged at a time;
    /// for example a 3-letter login flashes the login box even if the passwords also differ.
    /// </summary>
    public void Registration(GameObject regWindow) // метод регистрации нового пользователя
    {
        regWin = regWindow;
        if (regLogin.text.Length < 4) // проверка длины логина
        {
            Debug.Log("Логин должен содержать не менее 4 символов");
            StartCoroutine(RedColor(regLogin.GetComponent<Outline>()));
        }
        else if (regPassword.text.Length < 6) // проверка длины пароля
        {
            Debug.Log("Длина пароля должна быть не менее 6 символов");
            StartCoroutine(RedColor(regPassword.GetComponent<Outline>()));
        }
        else if (regPassword.text != confirmPassword.text) // проверка подтверждения пароля
        {
            Debug.Log("Пароли не совпадают!");
            StartCoroutine(RedColor(regPassword.GetComponent<Outline>()));
            StartCoroutine(RedColor(confirmPassword.GetComponent<Outline>()));
        }
        else
        {
            currentState = State.Register;
            Profile prf = new Profile(); // создание новго пользователя
            // The login is uppercased before sending, so "user" and "USER" register as the same
            // name.
            prf.login = regLogin.text.ToUpper(); // вход пользователя в верхний регистр
            prf.password = regPassword.text; // присваивание пользователю пароля
            // EscapeURL is needed because Base64 can contain '+', '/' and '=', which would change
            // the meaning of the query string.
            string url1 = url + "/registration?data=" + WWW.EscapeURL(Crypt(prf));
            Send(url1); // отправка данных на сревер для регистрации
        }
    }

    /// <summary>
    /// Takes no input; SendCor passes the reply to UIController.UpdateShop.
    /// </summary>
    public void UpdateShop()
    {
        currentState = State.UpdateShop;
        string url1 = url + "/updateshop";
        Send(url1);
    }

    void Debugging(int code, string message)
    {
        Debug.Log("111");
    }

    void Send(string url) // метод отправки данных на сервер
    {
        // Needed because a coroutine can only be started from a MonoBehaviour; the request runs
        // over later frames, and Send returns at once.
        StartCoroutine(SendCor(url)); // запуск корутины передачи данных
    }

    IEnumerator SendCor(string url)
    {
        waitScreen.gameObject.SetActive(true);
        // Logs only the part before the first '?', so the encoded profile or passwords in the
        // query are not written to the log.
        Debug.Log(url.Split('?')[0]);
        WWW www = new WWW(url); // отправка данных на сревер
        // Polls once per frame until the download completes.
        while (!www.isDone) { yield return null; }
        // An empty body is treated as a failed connection and only raises the warning on the wait
        // screen.
        if (!string.IsNullOrEmpty(www.text)) // если нет ошибки
        {
            Debug.Log(www.text);
            try
            {
                serverAnswer = null;
                serverAnswer = JsonUtility.FromJson<ServerAnswer>(www.text);
                // Only replies with success "true" reach the per-state handlers; any other value
                // shows errortext in the exception window and, for AutoSignIn, reopens the
                // Autorisation UI.
                if (serverAnswer.response.success == "true")
                {
                    if (currentState == State.Register) // если статус регистрации
                    {
                        if (serverAnswer.response.success == "true")
                        {
                            if (!String.IsNullOrEmpty(serverAnswer.response.data.token))
                            {
                                // The token is saved before AutoSignIn, because AutoSignIn reads
                                // it back from PlayerPrefs to build its URL.
                                PlayerPrefs.SetString("token", serverAnswer.response.data.token);
                            }
                            waitScreen.SetActive(true);
                            regWin.SetActive(false);
                            AutoSignIn(); // сразу же вход в игру

                        }
                    }
                    else if (currentState == State.SignIn) // если стаус входа
                    {
                        if (serverAnswer.response.success == "true") // если нет ошибки
                        {
                            if (!String.IsNullOrEmpty(serverAnswer.response.data.token))
                            {
                                PlayerPrefs.SetString("token", serverAnswer.response.data.token); // сохранение данных пользователя
                            }
                            GetComponent<UIController>().UnloadAllWindow();
                            GetComponent<UIController>().autorise.SetActive(false);
                            EnterGame(); // сразу же вход в игру
                        }
                        else
                        {
                            StartCoroutine(RedColor(signLogin.GetComponent<Outline>()));
                            StartCoroutine(RedColor(signPassword.GetComponent<Outline>()));
                        }
                    }
                    else if (currentState == State.AutoSignIn) // если статус автоматического входа
                    {
                        if (serverAnswer.response.success == "true") // если нет ошибки
                        {
                            GetComponent<UIController>().UnloadAllWindow();
                            GetComponent<UIController>().autorise.SetActive(false);
                            waitScreen.gameObject.SetActive(false);
                            EnterGame(); // вход в игру
                        }
                        else
                        {
                            // вывод сообщения об ошибке
                            GetComponent<UIController>().exeption.GetComponent<ExeptionWindow>().exeptionText.text = serverAnswer.response.errortext;
                            GetComponent<UIController>().exeption.GetComponent<Animator>().SetTrigger("Show");
                            GetComponent<UIController>().LoadUI("Autorisation");
                        }
                    }
                    else if (currentState == State.CheckLogin) // если статус проверки логина
                    {
                        // This branch runs only when success is "true", so the login-taken branch
                        // that tests for "false" cannot be reached from here.
                        if (serverAnswer.response.success == "false") // если такой логин уже есть
                        {
                            StartCoroutine(RedColor(regLogin.GetComponent<Outline>())); // меняет коомпнету видимости рамки
                            registerButton.interactable = false;
                        }
                        else // если такого логина нет
                        {
                            registerButton.interactable = true;
                        }
                    }
                    else if (currentState == State.PasswordChange) // если статус изменения пароля
                    {
                        if (serverAnswer.response.success == "false") // если не получилось изменить пароль
                        {
                            StartCoroutine(RedColor(oldPassword.GetComponent<Outline>())); // меняет коомпнету видимости рамки
                        }
                        else
                        {
                            // Reloading the Menu scene is the only sign that the password change
                            // worked.
                            SceneManager.LoadScene("Menu");
                        }
                    }
                    else if (currentState == State.UpdateStats)
                    {
                        // GetStats uses the same endpoint as AutoSignIn; only the state differs,
                        // so here the stats are refreshed and the game is not entered.
                        GetComponent<UIController>().UpdateStats(false);
                    }
                    else if (currentState == State.UpdateShop)
                    {
                        GetComponent<UIController>().UpdateShop();
                    }
                    waitScreen.gameObject.SetActive(false);
                }
                else
                {
                    waitScreen.gameObject.SetActive(false);
                    // вывод сообщения об ошибке
                    GetComponent<UIController>().exeption.GetComponent<ExeptionWindow>().exeptionText.text = serverAnswer.response.errortext;
                    GetComponent<UIController>().exeption.GetComponent<Animator>().SetTrigger("Show");
                    if (currentState == State.AutoSignIn) GetComponent<UIController>().LoadUI("Autorisation");
                }
            }
            catch(Exception e)
            {
                GetComponent<UIController>().criticalError.SetActive(true);
                if (!string.IsNullOrEmpty(e.Message))
                {
                    Debug.Log("Ошибка, ответ пуст "+e.Message+e.StackTrace);
                }
            }
        }
        else
        {
            waitScreen.ShowWarnig(true);
        }
        // Runs on every path, including after the catch.
        www.Dispose();
    }

    /// <summary>
    /// Returns the reply's errorcode, or "Parce error" if the text can't be parsed; the JSON is
    /// parsed twice, once for the log and once for the result.
    /// </summary>
    public static string CheckError(string json)
    {
        try
        {
            Debug.Log(json);
            Debug.Log(JsonUtility.FromJson<ServerAnswer>(json).response.errorcode);
            return JsonUtility.FromJson<ServerAnswer>(json).response.errorcode;
        }
        catch
        {
            return "Parce error";
        }
    }

    ServerAnswer ParceAnswer(ServerAnswer answer)
    {
        // The nested initializer sets fields on the Response already created by the field
        // initializer, so data is a fresh empty Data and only errortext, success and errorcode are
        // copied.
        return new ServerAnswer() { response = { errortext = answer.response.errortext,success=answer.response.success,errorcode=answer.response.errorcode } };
    }

    /// <summary>
    /// Returns false only when a "profile" is saved and its decoded login equals prof.login; for
    /// example a saved "ABCD" and prof.login "ABCD" give false, and "ABCE" gives true.
    /// </summary>
    bool CopyCheck(Profile prof)
    {
        if (PlayerPrefs.HasKey("profile")) // если в связках есть запись о том, что был выполнен предыдущий вход
        {
            if (Decrypt(PlayerPrefs.GetString("profile")).login == prof.login) // если это тот же пользователь, что и в прошлый раз
            {
                return false;
            }
            else
            {
                return true;
            }            
        }
        else
        {
            return true;
        }
    }

    public void CheckLogin() // провекра логина при регистрации
    {
        // Only logins of 5 or more characters are checked, so a 4-character login passes
        // Registration but is never checked here.
        if (regLogin.text.Length > 4) // если длина введенного логина больше четырех символов
        {
            currentState = State.CheckLogin;
            string url = SingInManager.url + "/checklogin" + "?login=" + regLogin.text.ToUpper();
            Send(url);        
        }
    }

    /// <summary>
    /// Sets the outline fully opaque, then lowers alpha by deltaTime/2 each frame, so it fades out
    /// in about 2 seconds at any frame rate (at 60 fps about 120 steps of 1/120).
    /// </summary>
    IEnumerator RedColor(Outline border) // уменьшение время показа красной рамки на компонете
    {
        Debug.Log(1);
        border.effectColor = new Color(border.effectColor.r, border.effectColor.g, border.effectColor.b, 1f);
        while (border.effectColor.a>0)
        {
            float alpha = border.effectColor.a - Time.deltaTime / 2;
            border.effectColor = new Color(border.effectColor.r, border.effectColor.g, border.effectColor.b, alpha);
            yield return null;
        }
    }

    /// <summary>
    /// True only when a saved "profile" exists and both its login and its password match prof;
    /// every other case is false.
    /// </summary>
    bool LoginAndPasswordCheck(Profile prof)
    {
        if (PlayerPrefs.HasKey("profile")) // если в связках есть запись о том, что был выполнен предыдущий вход
        {
            if (Decrypt(PlayerPrefs.GetString("profile")).login != prof.login) // если это НЕ тот же пользователь, что и в прошлый раз
            {
                return false;
            }
            if (Decrypt(PlayerPrefs.GetString("profile")).password != prof.password) // если вход с тем же логином, но с разными паролями
            {
                return false;
            }
            return true;
        }
        else
        {
            return false;
        }
    }

    public void GetStats()
    {
        currentState = State.UpdateStats;
        string url = SingInManager.url + "/tokenlogin" + "?token=" + PlayerPrefs.GetString("token");
        Send(url);
    }

    /// <summary>
    /// Relies on a "token" already saved in PlayerPrefs by an earlier registration or sign-in; if
    /// none is saved, GetString returns an empty string and the query carries an empty token.
    /// </summary>
    public void AutoSignIn() // авторизация по логину и токену
    {
        currentState = State.AutoSignIn;
        string url = SingInManager.url + "/tokenlogin" + "?token=" + PlayerPrefs.GetString("token");
        Send(url);
    }

    /// <summary>
    /// Needs SoundManager.instance and a controller registered under the name "Menu";
    /// GetSoundController returns null when none has that name.
    /// </summary>
    public void EnterGame()
    {
        GetComponent<UIController>().UpdateStats(true);
        GetComponent<UIController>().SC.GC.LoadVolume();
        SoundManager.instance.GetSoundController("Menu").PlayAllFromPlaylist();
    }
    
    public void SignIn(GameObject signInWindow) // метод входа пользователя
    {
        Profile prf = new Profile(); // новый пользователь
        prf.login = signLogin.text.ToUpper(); // присвоение верхнего регистра для логина
        prf.password = signPassword.text; // присвоение пароля
        // Computed before the length checks, so it is set even when the input is rejected.
        test = Crypt(prf).GetHashCode().ToString(); 
        if (signLogin.text.Length < 4) // проверка длины логина
        {
            Debug.Log("Логин должен содержать не менее 4 символов");
            StartCoroutine(RedColor(signLogin.GetComponent<Outline>()));
        }
        else if (signPassword.text.Length < 6) // проверка длины пароля
        {
            Debug.Log("Длина пароля должна быть не менее 6 символов");
            StartCoroutine(RedColor(signPassword.GetComponent<Outline>()));
        }
        else
        {
            currentState = State.SignIn;
            string url1 = url + "/passwordlogin?data=" + WWW.EscapeURL(Crypt(prf));
            Send(url1);
        }
    }

    /// <summary>
    /// The same length and confirmation rules as registration apply; a mismatch only logs and
    /// flashes no outline.
    /// </summary>
    public void ChangePassword(GameObject window) // метод изменение пароля
    {
        if (oldPassword.text.Length < 6) // проверка старого пароля
        {
            StartCoroutine(RedColor(oldPassword.GetComponent<Outline>()));
        }
        else if (newPassword.text.Length < 6 || changeConfirm.text.Length < 6) // проверка нового пароля
        {
            StartCoroutine(RedColor(newPassword.GetComponent<Outline>()));
            StartCoroutine(RedColor(changeConfirm.GetComponent<Outline>()));
        }
        else if (newPassword.text != changeConfirm.text) // проверка подтверждения
        {
            Debug.Log("Пароли не совпадают!");
        }
        else
        {
            currentState = State.PasswordChange;
            // The old and new passwords are escaped separately, because they go into the query as
            // plain text and not as Base64.
            string url1 = url + "/changePassword" + "?token=" + PlayerPrefs.GetString("token") + "&oldpassword=" + WWW.EscapeURL(oldPassword.text) + "&newpassword=" + WWW.EscapeURL(newPassword.text);
            Send(url1);    
        }
    }
}
