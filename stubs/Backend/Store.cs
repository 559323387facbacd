// Stand-in for the game's backend (not the real server): the in-memory store — players, the item catalog
// (read from src/Assets/Resources/Data.json), news and chat.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

public class BackendUser
{
    public string Login, Password, Name, Token, InviteCode;
    public int Exp, Money = 1000, Gems = 100, Keys, Wins, Loses, Deserted, Slots = 1, InviteMoney;
    public bool Invited;
    public List<int> Bought = new List<int> { 18, 53, 70 };   // a bonus appears once per piece in stock
    public List<int> Weared = new List<int> { 18, 53, 70 };
    public List<int> WearedBonuses = new List<int>();
    public List<BackendUser> Friends = new List<BackendUser>();
    public List<BackendUser> Requests = new List<BackendUser>(); // incoming friend requests
    public DateTime LoginBonusDay, FreeFortuneDay, NextEveryDayBonus;
    public int LoginBonusDays;   // days_count of the last login bonus picked

    public int Rank => Exp / 25;   // as UIController.CalculateExp
}

// One entry of Data.json (ShopController.Wear); only the fields the backend uses.
public class BackendItem
{
    public int type, id, costumeId, bonusId, req_rank;
    public string label_ru, label_en, description_ru, description_en;
    public float price;
    public bool isDefault, isLegendary, isBonus, isCostume;
    public List<int> req_items = new List<int>();
}

public class BackendNews
{
    public int Type;
    public string Title, Text;
}

public class BackendChatLine
{
    public BackendUser User;
    public string Text;
}

public class BackendStore
{
    public List<BackendUser> Users = new List<BackendUser>();
    public List<BackendItem> Items;
    public List<BackendNews> News = new List<BackendNews>();
    public List<BackendChatLine> Chat = new List<BackendChatLine>();
    public Random Random = new Random();   // fortune wheel and everyday bonus; tests may seed it

    class Catalog { public List<BackendItem> wears = new List<BackendItem>(); }

    public BackendStore(string dataPath)
    {
        var options = new JsonSerializerOptions { IncludeFields = true };
        Items = JsonSerializer.Deserialize<Catalog>(File.ReadAllText(dataPath), options).wears;
    }

    // Data.json: the given path, BACKEND_DATA, or src/Assets/Resources/Data.json above the program or the working directory.
    public static string FindData(string path)
    {
        if (!string.IsNullOrEmpty(path)) return path;
        path = Environment.GetEnvironmentVariable("BACKEND_DATA");
        if (!string.IsNullOrEmpty(path)) return path;
        foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                string file = Path.Combine(dir.FullName, "src", "Assets", "Resources", "Data.json");
                if (File.Exists(file)) return file;
            }
        throw new FileNotFoundException("src/Assets/Resources/Data.json not found; pass its path or set BACKEND_DATA");
    }

    public BackendUser ByToken(string token) => string.IsNullOrEmpty(token) ? null : Users.Find(u => u.Token == token);
    public BackendUser ByName(string name) => Users.Find(u => u.Name == name);
    public BackendItem Item(int id) => Items.Find(i => i.id == id);

    public BackendUser AddUser(string login, string password)
    {
        string code;
        do code = new string(Enumerable.Range(0, 6).Select(_ => "ABCDEFGHJKLMNPQRSTUVWXYZ23456789"[Random.Next(32)]).ToArray());
        while (Users.Exists(u => u.InviteCode == code));
        var user = new BackendUser { Login = login, Password = password, Name = login, InviteCode = code, Token = NewToken() };
        Users.Add(user);
        return user;
    }

    public static string NewToken() => Guid.NewGuid().ToString("N");
}
