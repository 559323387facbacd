// Stand-in for the game's backend (not the real server): the route table under /api/. Answers are in the
// SingInManager.ServerAnswer form and computed from the store; callers: SingInManager, UIController,
// ShopController, ArenaBonus/ArenaAnotherBonuses, ServerCallbacks, scr_ball_game, AdminAppUiController.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

class BackendApi
{
    const int KeyPrice = 50, SlotPrice = 1000, MaxSlots = 6, DonateSpinPrice = 100, InviteReward = 500, EverydayCoins = 100;
    const int WinGold = 100, LoseGold = 25, WinExp = 10, LoseExp = 2;
    // Fortune wheel sectors 1–8: what each gives ("item": a catalog wear the player lacks).
    static readonly (string Prize, int Count)[] Sectors =
        { ("gold", 100), ("gems", 10), ("item", 1), ("gold", 300), ("keys", 1), ("gold", 50), ("gems", 25), ("item", 1) };

    static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    readonly BackendStore S;
    readonly MMServer MM;
    readonly Dictionary<string, Func<BackendQuery, object>> _routes;

    public BackendApi(BackendStore store, MMServer mm)
    {
        S = store;
        MM = mm;
        _routes = new Dictionary<string, Func<BackendQuery, object>>
        {
            ["registration"] = Registration,
            ["passwordlogin"] = PasswordLogin,
            ["checklogin"] = q => Taken(q["login"]) ? Fail("2", "Логин уже занят") : Ok(new { }),
            ["tokenlogin"] = Auth((u, q) => Ok(Profile(u))),
            ["changePassword"] = Auth(ChangePassword),
            ["changeName"] = Auth(ChangeName),
            ["exit"] = Auth((u, q) => Ok(new { })),   // also sent on every quit (OnApplicationQuit): the saved token stays valid
            ["updateshop"] = q => Ok(new { items = S.Items.Select(ShopItem).ToList() }),
            ["pickBonus"] = Auth(PickBonus),
            ["collect/every_day_bonus"] = Auth(CollectEverydayBonus),
            ["buykey"] = Auth(BuyKey),
            ["invitecode"] = Auth(InviteCode),
            ["buyitem"] = Auth(BuyItem),
            ["buyslot"] = Auth(BuySlot),
            ["wearedWears"] = Auth((u, q) => Wear(u, q["itemsId"], false)),
            ["wearedBonuses"] = Auth((u, q) => Wear(u, q["itemsId"], true)),
            ["freefortune"] = Auth(FreeFortune),
            ["donatefortune"] = Auth(DonateFortune),
            ["friendslist"] = Auth((u, q) => Ok(new { friend = u.Friends.Select(Person).ToList(), request = u.Requests.Select(Person).ToList() })),
            ["addfriend"] = Auth(AddFriend),
            ["acceptfriendrequest"] = Auth(AcceptFriendRequest),
            ["rejectfriendrequest"] = Auth(RejectFriendRequest),
            ["deletefriend"] = Auth(DeleteFriend),
            ["find_friend"] = Auth((u, q) => Ok(new { users = S.Users.Where(x => x != u && x.Name.Contains(q["name"] ?? "", StringComparison.OrdinalIgnoreCase)).Select(Person).ToList() })),
            ["getHistory"] = q => Ok(ChatHistory()),
            ["chat"] = Auth(Chat),
            ["top"] = q => Ok(new { top = S.Users.OrderByDescending(x => x.Wins).ThenBy(x => x.Name).Take(10).Select(x => new { name = x.Name, wins = x.Wins.ToString() }).ToList() }),
            ["getRewards"] = q => Ok(new { rewards = new { gold_for_win = WinGold.ToString(), gold_for_lose = LoseGold.ToString(), exp_for_win = WinExp.ToString(), exp_for_lose = LoseExp.ToString() } }),
            ["startgame"] = StartGame,
            ["gameResult"] = GameResult,
            ["gameEnd"] = q => S.ByToken(q["leftplayertoken"]) is BackendUser u ? Ok(new { deserted = ++u.Deserted }) : Fail("21", "Игрок не найден"),
            ["change_items"] = ChangeItems,
            ["add_news"] = AddNews,
        };
    }

    // The answer's JSON, or null for an unknown path.
    public string Handle(string path, BackendQuery query) =>
        _routes.TryGetValue(path, out var route) ? JsonSerializer.Serialize(route(query), Json) : null;

    static object Ok(object data) => new { response = new { success = "true", errorcode = "0", errortext = "", data } };
    static object Fail(string code, string text) => new { response = new { success = "false", errorcode = code, errortext = text, data = new { } } };

    Func<BackendQuery, object> Auth(Func<BackendUser, BackendQuery, object> route) =>
        q => S.ByToken(q["token"]) is BackendUser u ? route(u, q) : Fail("21", "Сессия не найдена, войдите снова");

    static DateTime Today => DateTime.Today;
    static string Ids(List<int> ids) => string.Concat(ids.Select(id => id + ","));
    static List<int> ParseIds(string s) =>
        (s ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(x => int.TryParse(x, out int id) ? id : -1).ToList();

    // Everything UIController.UpdateStats reads.
    Dictionary<string, object> Profile(BackendUser u)
    {
        TimeSpan left = u.NextEveryDayBonus - DateTime.Now;
        return new Dictionary<string, object>
        {
            ["name"] = u.Name, ["exp"] = u.Exp, ["money"] = u.Money, ["gems"] = u.Gems, ["keys"] = u.Keys,
            ["wins"] = u.Wins, ["loses"] = u.Loses, ["deserted"] = u.Deserted,
            ["bought_items"] = Ids(u.Bought), ["weared_wears"] = Ids(u.Weared), ["weared_bonuses"] = Ids(u.WearedBonuses),
            ["slots"] = u.Slots,
            ["free_fortune"] = u.FreeFortuneDay == Today ? "false" : "true",
            ["get_bonus"] = u.LoginBonusDay == Today ? "true" : "false",
            ["days_count"] = LoginDay(u),
            ["interval"] = left > TimeSpan.Zero ? $"{(int)left.TotalHours:00}:{left.Minutes:00}:{left.Seconds:00}" : "00:00:00",
            ["news"] = S.News.Select(n => new { type = n.Type, title = n.Title, text = n.Text }).ToList(),
            ["invite_code"] = u.InviteCode, ["invite_money"] = u.InviteMoney, ["invited"] = u.Invited,
            ["token"] = u.Token,
        };
    }

    // Day 1–7 of the login-bonus run: the next day after yesterday's pick, else day 1.
    static int LoginDay(BackendUser u) =>
        u.LoginBonusDay == Today ? u.LoginBonusDays : u.LoginBonusDay == Today.AddDays(-1) ? u.LoginBonusDays % 7 + 1 : 1;

    object Person(BackendUser x) => new { name = x.Name, exp = x.Exp.ToString(), online = MM.IsOnline(x.Name) };

    static object ShopItem(BackendItem i) => new
    {
        i.label_ru, i.label_en, i.description_ru, i.description_en, i.id, price = (int)i.price, i.req_rank,
        req_items = i.req_items.ToArray(),
    };

    bool Taken(string login) => S.Users.Exists(u => u.Login == login || u.Name == login);

    // SingInManager.Crypt: base64 of the Profile JSON {"login":..,"password":..}.
    static (string Login, string Password) Decrypt(string data)
    {
        try
        {
            using var doc = JsonDocument.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(data ?? "")));
            return (doc.RootElement.GetProperty("login").GetString(), doc.RootElement.GetProperty("password").GetString());
        }
        catch (Exception) { return (null, null); }
    }

    object Registration(BackendQuery q)
    {
        var (login, password) = Decrypt(q["data"]);
        if (login == null || password == null) return Fail("1", "Неверный запрос");
        if (login.Length < 4 || password.Length < 6) return Fail("1", "Логин не короче 4 символов, пароль не короче 6");
        if (Taken(login)) return Fail("2", "Логин уже занят");
        return Ok(Profile(S.AddUser(login, password)));
    }

    object PasswordLogin(BackendQuery q)
    {
        var (login, password) = Decrypt(q["data"]);
        var u = S.Users.Find(x => x.Login == login && x.Password == password);
        if (login == null || u == null) return Fail("3", "Неверный логин или пароль");
        u.Token ??= BackendStore.NewToken();
        return Ok(Profile(u));
    }

    object ChangePassword(BackendUser u, BackendQuery q)
    {
        if (q.Form("oldpassword") != u.Password) return Fail("4", "Неверный старый пароль");
        string password = q.Form("newpassword") ?? "";
        if (password.Length < 6) return Fail("1", "Пароль не короче 6 символов");
        u.Password = password;
        return Ok(Profile(u));
    }

    object ChangeName(BackendUser u, BackendQuery q)
    {
        string name = (q["name"] ?? "").Trim();
        if (name.Length == 0) return Fail("1", "Введите имя");
        if (name != u.Name && S.Users.Exists(x => x.Name == name)) return Fail("2", "Имя уже занято");
        u.Name = name;
        return Ok(Profile(u));
    }

    object PickBonus(BackendUser u, BackendQuery q)
    {
        if (u.LoginBonusDay == Today) return Fail("5", "Бонус за вход уже получен");
        u.LoginBonusDays = LoginDay(u);
        u.LoginBonusDay = Today;
        u.Money += 100 * u.LoginBonusDays;
        return Ok(Profile(u));
    }

    // A random wear: given if the player lacks it, else exchanged for coins.
    object CollectEverydayBonus(BackendUser u, BackendQuery q)
    {
        if (DateTime.Now < u.NextEveryDayBonus) return Fail("5", "Бонус ещё не доступен");
        u.NextEveryDayBonus = DateTime.Now.AddHours(24);
        var wears = S.Items.Where(i => !i.isBonus && !i.isDefault && i.costumeId == 0).ToList();
        var item = wears[S.Random.Next(wears.Count)];
        bool owned = u.Bought.Contains(item.id);
        if (owned) u.Money += EverydayCoins;
        else u.Bought.Add(item.id);
        var answer = Profile(u);
        answer["bonus"] = owned ? "coins" : "item";
        answer["value"] = owned ? EverydayCoins : item.id;
        return Ok(answer);
    }

    object BuyKey(BackendUser u, BackendQuery q)
    {
        if (u.Gems < KeyPrice) return Fail("6", "Не хватает кристаллов!");
        u.Gems -= KeyPrice;
        u.Keys++;
        return Ok(Profile(u));
    }

    object InviteCode(BackendUser u, BackendQuery q)
    {
        string code = (q["code"] ?? "").ToUpperInvariant();
        var owner = S.Users.Find(x => x.InviteCode == code);
        if (owner == u) return Fail("7", "Нельзя ввести свой код");
        if (u.Invited) return Fail("7", "Код приглашения уже введён");
        if (owner == null) return Fail("7", "Код приглашения не найден");
        u.Invited = true;
        u.Money += InviteReward;
        owner.Money += InviteReward;
        owner.InviteMoney += InviteReward;
        return Ok(Profile(u));
    }

    // For gold (rank and required items checked) or for a key (&key=true). A costume piece brings the whole costume;
    // a bonus can be bought again (one more in stock).
    object BuyItem(BackendUser u, BackendQuery q)
    {
        var item = int.TryParse(q["item_id"], out int id) ? S.Item(id) : null;
        if (item == null) return Fail("10", "Предмет не найден");
        if (!item.isBonus && u.Bought.Contains(item.id)) return Fail("10", "Предмет уже куплен");
        if (q["key"] == "true")
        {
            if (u.Keys < 1) return Fail("6", "Нет ключей");
            u.Keys--;
        }
        else
        {
            if (u.Rank < item.req_rank) return Fail("10", "Нужно звание " + item.req_rank);
            var missing = item.req_items.Where(r => r > 0 && !u.Bought.Contains(r)).Select(S.Item).FirstOrDefault(r => r != null);
            if (missing != null) return Fail("10", "Нужен предмет " + missing.label_ru);
            if (u.Money < item.price) return Fail("6", "Недостаточно золота");
            u.Money -= (int)item.price;
        }
        if (item.costumeId > 0)
            u.Bought.AddRange(S.Items.Where(i => i.costumeId == item.costumeId && !u.Bought.Contains(i.id)).Select(i => i.id));
        else
            u.Bought.Add(item.id);
        return Ok(Profile(u));
    }

    object BuySlot(BackendUser u, BackendQuery q)
    {
        if (u.Slots >= MaxSlots) return Fail("6", "Все слоты уже открыты");
        if (u.Money < SlotPrice) return Fail("6", "Недостаточно золота");
        u.Money -= SlotPrice;
        u.Slots++;
        return Ok(Profile(u));
    }

    object Wear(BackendUser u, string itemsId, bool bonuses)
    {
        var ids = ParseIds(itemsId);
        if (ids.Exists(id => !u.Bought.Contains(id) || S.Item(id).isBonus != bonuses))
            return Fail("10", bonuses ? "Бонус не куплен" : "Предмет не куплен");
        if (bonuses) u.WearedBonuses = ids; else u.Weared = ids;
        return Ok(Profile(u));
    }

    object FreeFortune(BackendUser u, BackendQuery q)
    {
        if (u.FreeFortuneDay == Today) return Fail("8", "Бесплатное вращение уже использовано");
        u.FreeFortuneDay = Today;
        return Spin(u);
    }

    object DonateFortune(BackendUser u, BackendQuery q)
    {
        if (u.Gems < DonateSpinPrice) return Fail("6", "Не хватает кристаллов!");
        u.Gems -= DonateSpinPrice;
        return Spin(u);
    }

    object Spin(BackendUser u)
    {
        var prizes = S.Items.Where(i => !i.isBonus && !i.isDefault && i.costumeId == 0 && !u.Bought.Contains(i.id)).ToList();
        int sector = S.Random.Next(Sectors.Length);
        if (Sectors[sector].Prize == "item" && prizes.Count == 0) sector = 0;
        int itemId = 0;
        var (prize, count) = Sectors[sector];
        if (prize == "gold") u.Money += count;
        else if (prize == "gems") u.Gems += count;
        else if (prize == "keys") u.Keys += count;
        else u.Bought.Add(itemId = prizes[S.Random.Next(prizes.Count)].id);
        var answer = Profile(u);
        answer["sector_id"] = (sector + 1).ToString();
        answer["item_id"] = itemId.ToString();
        return Ok(answer);
    }

    object AddFriend(BackendUser u, BackendQuery q)
    {
        var other = S.ByName(q["name"]);
        if (other == null) return Fail("9", "Игрок не найден");
        if (other == u) return Fail("9", "Нельзя добавить себя");
        if (u.Friends.Contains(other)) return Fail("9", "Игрок уже в друзьях");
        if (other.Requests.Contains(u)) return Fail("9", "Запрос уже отправлен");
        other.Requests.Add(u);
        return Ok(new { });
    }

    object AcceptFriendRequest(BackendUser u, BackendQuery q)
    {
        var other = S.ByName(q["name"]);
        if (other == null || !u.Requests.Remove(other)) return Fail("9", "Запрос не найден");
        other.Requests.Remove(u);
        u.Friends.Add(other);
        other.Friends.Add(u);
        return Ok(new { });
    }

    object RejectFriendRequest(BackendUser u, BackendQuery q)
    {
        var other = S.ByName(q["name"]);
        return other != null && u.Requests.Remove(other) ? Ok(new { }) : Fail("9", "Запрос не найден");
    }

    object DeleteFriend(BackendUser u, BackendQuery q)
    {
        var other = S.ByName(q["name"]);
        if (other == null || !u.Friends.Remove(other)) return Fail("9", "Игрок не в друзьях");
        other.Friends.Remove(u);
        return Ok(new { });
    }

    object ChatHistory() =>
        new { chat_history = S.Chat.Select(m => new { msg = m.Text, exp = m.User.Exp.ToString(), name = m.User.Name }).ToList() };

    object Chat(BackendUser u, BackendQuery q)
    {
        string msg = q.Form("msg") ?? "";
        if (msg.Length < 2) return Fail("1", "Сообщение слишком короткое");
        S.Chat.Add(new BackendChatLine { User = u, Text = msg });
        if (S.Chat.Count > 50) S.Chat.RemoveAt(0);
        return Ok(ChatHistory());
    }

    object StartGame(BackendQuery q)
    {
        BackendUser p1 = S.ByToken(q["player1token"]), p2 = S.ByToken(q["player2token"]);
        if (p1 == null || p2 == null) return Fail("21", "Игрок не найден");
        object Player(BackendUser p) => new { name = p.Name, exp = p.Exp.ToString(), weared_wears = Ids(p.Weared), weared_bonuses = Ids(p.WearedBonuses) };
        return Ok(new { player1 = Player(p1), player2 = Player(p2) });
    }

    // scr_ball_game.Send: player1token, player2token, player1goals, player2goals, p1usedbonuses, p2usedbonuses ("id,id,").
    object GameResult(BackendQuery q)
    {
        BackendUser p1 = S.ByToken(q["player1token"]), p2 = S.ByToken(q["player2token"]);
        if (p1 == null || p2 == null) return Fail("21", "Игрок не найден");
        if (!int.TryParse(q["player1goals"], out int g1) || !int.TryParse(q["player2goals"], out int g2)) return Fail("1", "Неверный счёт");
        Result(p1, g1, g2, q["p1usedbonuses"]);
        Result(p2, g2, g1, q["p2usedbonuses"]);
        return Ok(new { });
    }

    // A draw counts as neither win nor lose and pays the lose rewards, as ShowResults tells the players.
    void Result(BackendUser u, int goals, int otherGoals, string usedBonuses)
    {
        bool won = goals > otherGoals;
        if (won) u.Wins++;
        else if (goals < otherGoals) u.Loses++;
        u.Exp += won ? WinExp : LoseExp;
        u.Money += won ? WinGold : LoseGold;
        foreach (int id in ParseIds(usedBonuses))
            if (S.Item(id)?.isBonus == true && u.Bought.Remove(id) && !u.Bought.Contains(id))
                u.WearedBonuses.Remove(id);
    }

    // AdminAppUiController.ChangeItems: items=id,name,price;... with each part escaped.
    object ChangeItems(BackendQuery q)
    {
        var changes = new List<(BackendItem Item, string Name, float Price)>();
        foreach (string entry in (q.Raw("items") ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] f = entry.Split(',').Select(Uri.UnescapeDataString).ToArray();
            var item = f.Length == 3 && int.TryParse(f[0], out int id) ? S.Item(id) : null;
            if (item == null || !float.TryParse(f[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float price))
                return Fail("10", "Неверный предмет: " + Uri.UnescapeDataString(entry));
            changes.Add((item, f[1], price));
        }
        if (changes.Count == 0) return Fail("1", "Нет предметов");
        foreach (var c in changes)
        {
            c.Item.label_ru = c.Name;
            c.Item.price = c.Price;
        }
        return Ok(new { });
    }

    object AddNews(BackendQuery q)
    {
        string text = q["text"] ?? "";
        if (!int.TryParse(q["type"], out int type) || type < 1 || text.Length == 0) return Fail("1", "Неверная новость");
        S.News.Add(new BackendNews { Type = type, Title = "Новости", Text = text });
        return Ok(new { });
    }
}
