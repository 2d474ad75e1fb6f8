// Stand-in for the game's servers: the lobby of zone InitZone (login data: games, player, broadcasts, news, events,
// jackpot events; user variables, server time, lucky wheel state, cash changes, the Tai Xiu round clock) and event art.
using System.Text.Json;

namespace GameServer;

public partial class Account
{
    public int LuckySpins = 1;
}

public class LobbyGame
{
    public string name, title, url, icon;
    public bool active, hot;
}

public class LobbyBroadcast
{
    public string title, eventId;
    public int target = 1, repeat, priority = 1;
    public string[] targetUsers = new string[0];
}

public class LobbyNews
{
    public string title, content;
}

public class TimeFrame
{
    public string beginTime, endTime;
    public bool enabled = true;
}

public class LobbyEvent
{
    public string id, title, content, url = "", eventType;
    public int priority;
    public long fromTime, toTime;
    public TimeFrame[] timeFrames;
}

public class JackpotEvent
{
    public string roomName;
    public double betCoin;
    public int value;
    public long startTime, endTime;
}

public partial class Server
{
    private static readonly JsonSerializerOptions lobbyJson = new() { IncludeFields = true };

    public readonly List<LobbyGame> Games = new();
    public readonly List<LobbyBroadcast> Broadcasts = new();
    public readonly List<LobbyNews> News = new();
    public readonly List<LobbyEvent> Events = new();
    public readonly List<JackpotEvent> JackpotEvents = new();

    // The Tai Xiu round: seconds of betting left (0: balancing, then the dice), the bets on each side, the last score.
    public int TaiXiuSeconds = 55, TaiXiuWaitSeconds = 5, TaiXiuRemain = 55, TaiXiuScore;
    public double TaiCash, XiuCash;

    public static long Now() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

    [Setup]
    private void AddLobby()
    {
        long day = 86400000, now = Now();
        Games.Add(new LobbyGame { name = "Diamond", title = "Công Thành", url = "diamond-scene", icon = "icon_diamond", active = true, hot = true });
        Games.Add(new LobbyGame { name = "HoaQua", title = "Trộm Đào Tiên", url = "hoaqua-scene", icon = "icon_hoaqua", active = true });
        Games.Add(new LobbyGame { name = "AiCap", title = "Đào Vàng", url = "aicap-scene", icon = "icon_aicap", active = true });
        Games.Add(new LobbyGame { name = "Poker", title = "Poker", url = "poker-scene", icon = "icon_poker" });
        Broadcasts.Add(new LobbyBroadcast { title = "Giờ vàng 11h-13h và 19h-21h mỗi ngày: hũ nhân đôi!", priority = 2, eventId = "1" });
        Broadcasts.Add(new LobbyBroadcast { title = "Mỗi ngày một lượt quay Vòng Quay May Mắn miễn phí.", repeat = 3 });
        News.Add(new LobbyNews { title = "Chào mừng đến với Vua Xèng", content = "Đăng nhập mỗi ngày để nhận lượt quay miễn phí và săn hũ cùng bạn bè." });
        Events.Add(new LobbyEvent
        {
            id = "1", title = "Giờ Vàng", content = "Hũ nhân đôi trong khung giờ vàng 11h-13h và 19h-21h.", eventType = "goldTime", priority = 1,
            fromTime = now - day, toTime = now + 30 * day,
            timeFrames = new[] { new TimeFrame { beginTime = "110000", endTime = "130000" }, new TimeFrame { beginTime = "190000", endTime = "210000" } }
        });
        Events.Add(new LobbyEvent
        {
            id = "2", title = "Đua Top Tuần", content = "Mười người thắng nhiều nhất tuần nhận quà.", eventType = "top", priority = 2,
            fromTime = now - day, toTime = now + 7 * day
        });
        JackpotEvents.Add(new JackpotEvent { roomName = "Diamond", betCoin = 100, value = 2, startTime = now - day, endTime = now + 7 * day });
        JackpotEvents.Add(new JackpotEvent { roomName = "AiCap", betCoin = 10000, value = 3, startTime = now - day, endTime = now + 7 * day });
        JackpotEvents.Add(new JackpotEvent { roomName = "HoaQua", betCoin = 1000, value = 2, startTime = now + day, endTime = now + 2 * day });

        OnZoneLogin("InitZone", LobbyLoginData);
        Command("InitZone", "UPDATE_USER_VAR_FROM_CACHE", (s, p) =>
        {
            s.Variables.PutUtfString("deviceType", p.GetUtfString("deviceType"));
            s.SendVariables();
        });
        Command("InitZone", "GET_TIME", (s, p) =>
        {
            SFSObject o = SFSObject.NewInstance();
            o.PutLong("date_time", Now());
            s.Send("GET_TIME", o);
        });
        Command("InitZone", "VQMM_GET_STATE", (s, p) =>
        {
            SFSObject o = SFSObject.NewInstance();
            o.PutInt("soLuotQuay", s.Account.LuckySpins);
            s.Send("VQMM_GET_STATE", o);
        });
        Route(Api.Main, "images/event", r => Events.Any(e => e.id == r.Query.GetValueOrDefault("id")) ? Png(r.Query["id"], 290, 120) : null);
        Every(TimeSpan.FromSeconds(1), TaiXiuTick);
    }

    private void LobbyLoginData(Session s, SFSObject data)
    {
        Account a = s.Account;
        data.PutUtfString("jsonConfig", Json(new { games = Games }));
        data.PutUtfString("jsonData", Json(new { userId = a.UserId, displayName = a.DisplayName, avatarUri = a.Avatar, balances = new { RUB = a.Cash } }));
        data.PutUtfString("jsonBroadCastMsg", Json(Broadcasts));
        data.PutUtfString("popupEvent", Json(News));
        data.PutUtfString("jackpotEvent", Json(JackpotEvents));
        data.PutUtfString("jsonDataEvent", Json(Events.Select(e => new
        {
            e.id, e.title, e.content, e.url, e.eventType, e.priority, image = $"http://{Settings.Host}:{MainPort}/images/event?id={e.id}",
            eventData = new { e.fromTime, e.toTime, cfgData = new { e.timeFrames } }
        })));
    }

    private static string Json(object value) => JsonSerializer.Serialize(value, lobbyJson);

    // Adds to (or takes from) a player's cash and tells each of the player's sessions, with the reason as a message.
    public void ChangeCash(Account account, double amount, string message)
    {
        account.Cash += amount;
        SFSObject o = SFSObject.NewInstance();
        o.PutDouble("userCashAffect", account.Cash);
        o.PutUtfString("userMessageAffect", message);
        foreach (Session s in Sessions().Where(s => s.Account == account))
        {
            s.SendVariables();
            s.Send("PLAYER_CHANGE_CASH", o);
        }
    }

    private void TaiXiuTick()
    {
        TaiXiuRemain--;
        if (TaiXiuRemain < -TaiXiuWaitSeconds)
        {
            TaiXiuRemain = TaiXiuSeconds;
            TaiCash = XiuCash = 0;
        }
        if (TaiXiuRemain >= 0)
        {
            SFSObject state = SFSObject.NewInstance();
            state.PutFloat("timeRemain", TaiXiuRemain);
            state.PutFloat("timeWaiting", TaiXiuSeconds);
            state.PutDouble("taiTotalCash", TaiCash);
            state.PutDouble("xiuTotalCash", XiuCash);
            Push("InitZone", "MINI_TAI_XIU_HOME_STATE", state);
        }
        if (TaiXiuRemain == 0)
        {
            TaiXiuScore = Random.Shared.Next(1, 7) + Random.Shared.Next(1, 7) + Random.Shared.Next(1, 7);
            SFSObject result = SFSObject.NewInstance();
            result.PutBool("TAI_XIU", true);
            result.PutInt("SCORE", TaiXiuScore);
            Push("InitZone", "GLOBAL_MESSAGE", result);
        }
    }
}
