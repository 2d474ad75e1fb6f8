// Stand-in for the game's servers: accounts and the Main API's sign-in paths (register, login, guest, Facebook,
// device, new game login code), the app config and the asset bundles.
namespace GameServer;

public partial class Account
{
    public string UserId, Username, PasswordMd5, DisplayName, PhoneNumber, DeviceId, FbSocialId, Avatar;
    public string AccessToken, LoginCode;
    public HashSet<string> CodeUsedIn = new();
    public double Cash, CashS, Star;
    public int Sex, Vip;
}

public partial class Server
{
    [Setup]
    private void AddAccountRoutes()
    {
        Route(Api.Main, "cms/get-game-app-config", r => Ok(new
        {
            email = Settings.Email, hotLine = Settings.HotLine, fanpage = Settings.Fanpage, appInReview = Settings.AppInReview,
            cardBuyEnable = Flag(Settings.CardBuyEnable), cardChargeEnable = Flag(Settings.CardChargeEnable),
            itemBuyEnable = Flag(Settings.ItemBuyEnable), smsEnable = Flag(Settings.SmsEnable),
            brokersEnable = Settings.BrokersEnable, iapEnable = Settings.IapEnable
        }));
        Route(Api.Main, "bundles/manifest", r => new { bundles = Settings.Bundles.Select(b => new { name = b.Key, version = b.Value.Version }) });
        foreach (var bundle in Settings.Bundles)
        {
            Route(Api.Main, "bundles/" + bundle.Key, r => bundle.Key + "\n" + string.Join("\n", bundle.Value.Assets));
        }
        Route(Api.Main, "user/register", r => Signed(r, "username", "password", "time") ?? Register(r));
        Route(Api.Main, "user/login", r => Signed(r, "username", "password", "time") ?? SignIn(
            Accounts.FirstOrDefault(a => a.Username == r.Text("username") && a.PasswordMd5 == r.Text("password")),
            "Tên đăng nhập hoặc mật khẩu không đúng"));
        Route(Api.Main, "user/login-guest", LoginByDevice);
        Route(Api.Main, "user/login-by-device", LoginByDevice);
        Route(Api.Main, "user/login-by-facebook", r => Signed(r, "fbSocialId", "time") ?? LoginByFacebook(r));
        Route(Api.Main, "user/request-glc", r => Signed(r, "userId", "zoneName", "clientInfo.buildInfo") ?? RequestLoginCode(
            Accounts.FirstOrDefault(a => a.UserId == r.Text("userId") && a.AccessToken != null)));
    }

    private object LoginByDevice(WebRequest r) => Signed(r, "displayName", "phoneNumber", "time") ?? SignIn(
        Find(r.Text("deviceId"), a => a.DeviceId, (a, id) => a.DeviceId = id, r.Text("displayName"), Settings.DefaultAvatar),
        "Thiếu mã thiết bị");

    // The Facebook account, made on first use, under the display name that the client sends each time.
    private object LoginByFacebook(WebRequest r)
    {
        string displayName = r.Text("fbDisplayName");
        Account account = Find(r.Text("fbSocialId"), a => a.FbSocialId, (a, id) => a.FbSocialId = id, displayName, r.Text("fbAvatar"));
        if (account != null && displayName.Length > 0)
        {
            account.DisplayName = displayName;
        }
        return SignIn(account, "Thiếu tài khoản Facebook");
    }

    private object Register(WebRequest r)
    {
        string username = r.Text("username");
        if (username.Length == 0 || r.Text("password").Length == 0)
        {
            return Fail("Tên đăng nhập và mật khẩu không được để trống");
        }
        if (Accounts.Any(a => string.Equals(a.Username, username, StringComparison.OrdinalIgnoreCase)))
        {
            return Fail("Tên đăng nhập đã tồn tại");
        }
        Account account = NewAccount(username, Settings.DefaultAvatar);
        account.Username = username;
        account.PasswordMd5 = r.Text("password");
        account.PhoneNumber = r.Text("phoneNumber");
        return SignIn(account, null);
    }

    // The account holding this key (device id, Facebook id), made on first use; null without a key.
    private Account Find(string key, Func<Account, string> keyOf, Action<Account, string> setKey, string displayName, string avatar)
    {
        Account account = key.Length == 0 ? null : Accounts.FirstOrDefault(a => keyOf(a) == key);
        if (account == null && key.Length > 0)
        {
            account = NewAccount(displayName, avatar);
            setKey(account, key);
        }
        return account;
    }

    private Account NewAccount(string displayName, string avatar)
    {
        Account account = new Account
        {
            UserId = (100001 + Accounts.Count).ToString(), Cash = Settings.StartingCash, Avatar = avatar,
            PhoneNumber = ""
        };
        account.DisplayName = string.IsNullOrEmpty(displayName) ? "Khách " + account.UserId : displayName;
        Accounts.Add(account);
        return account;
    }

    private object SignIn(Account account, string refusal)
    {
        if (account == null)
        {
            return Fail(refusal);
        }
        account.AccessToken = NewCode();
        return RequestLoginCode(account);
    }

    private object RequestLoginCode(Account account)
    {
        if (account == null)
        {
            return new Refusal(401, "Phiên đăng nhập không hợp lệ, vui lòng đăng nhập lại");
        }
        account.LoginCode = NewCode();
        account.CodeUsedIn.Clear();
        return Ok(new
        {
            userId = account.UserId, username = account.Username ?? "", displayName = account.DisplayName, accessToken = account.AccessToken,
            gameLoginCode = account.LoginCode, gameHost = Settings.Host, gamePort = SfsPort.ToString(), gameZone = Settings.InitZone,
            gameRoomId = 0
        });
    }

    // null when the checksum header is MD5 of the fields and the secret key, else the refusal.
    private object Signed(WebRequest r, params string[] fields)
    {
        string expected = MD5Hex(string.Concat(fields.Select(r.Text)) + Settings.SecretKey);
        return string.Equals(expected, r.Checksum, StringComparison.OrdinalIgnoreCase) ? null : Fail("Chữ ký không hợp lệ");
    }

    private static int Flag(bool on) => on ? 1 : 0;
}
