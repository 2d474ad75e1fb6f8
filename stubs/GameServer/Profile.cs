// Stand-in for the game's servers: the Main API's player profile and VIP paths (profile, change password, update info,
// VIP levels, VIP point exchange) and the play record they are computed from.
using System.Globalization;

namespace GameServer;

public partial class Account
{
    public double VipPoints, PlayedMs, BiggestWin;
    public int Plays, Wins;
}

public record VipLevel(int Level, double RequiredPoints, double CashPerPoint);

public partial class Server
{
    public double CashPerVipPoint = 1000, VipBaseRate = 80;
    public readonly List<VipLevel> VipLevels = new()
    {
        new(1, 100, 100), new(2, 1000, 120), new(3, 5000, 150), new(4, 20000, 200), new(5, 50000, 250)
    };

    [Setup]
    private void AddProfileRoutes()
    {
        Route(Api.Main, "user/get-profile", r => Player(r.Query.GetValueOrDefault("userId")) is Account a ? Ok(Profile(a)) : Fail("Không tìm thấy người chơi"));
        Route(Api.Main, "cms/get-vip-levels", r => Player(r.Query.GetValueOrDefault("userId")) is Account a
            ? Ok(VipLevels.Select(l => new { level = l.Level, description = VipLines(a, l) }))
            : Fail("Không tìm thấy người chơi"));
        Route(Api.Main, "user/change-password", r => Holder(r) is Account a ? ChangePassword(a, r) : Refused());
        Route(Api.Main, "user/update-info", r => Holder(r) is Account a ? UpdateInfo(a, r) : Refused());
        Route(Api.Main, "user/exchange-vip-points", r => Holder(r) is Account a ? ExchangeVipPoints(a, r) : Refused());
    }

    // A finished play of any game: the bet earns VIP points, the win and the time go to the player's record.
    public void RecordPlay(Account account, double bet, double won, double playedMs)
    {
        account.VipPoints += bet / CashPerVipPoint;
        account.Plays++;
        account.Wins += won > 0 ? 1 : 0;
        account.BiggestWin = Math.Max(account.BiggestWin, won);
        account.PlayedMs += playedMs;
        account.Vip = VipLevelOf(account);
    }

    public int VipLevelOf(Account account) => VipLevels.TakeWhile(l => account.VipPoints >= l.RequiredPoints).Count();

    private Account Player(string userId) => Accounts.FirstOrDefault(a => a.UserId == userId);

    // The account of the body's userId when the checksum header holds its access token.
    private Account Holder(WebRequest r) => Accounts.FirstOrDefault(a => a.UserId == r.Text("userId") && a.AccessToken != null && a.AccessToken == r.Checksum);

    private static object Status(string code, string message = null) => new { statusCode = code, messages = message == null ? new string[0] : new[] { message } };

    private static object Refused() => Status("Unauthorized", "Phiên đăng nhập không hợp lệ, vui lòng đăng nhập lại");

    private object Profile(Account a) => new
    {
        userId = a.UserId, username = a.Username ?? "", displayName = a.DisplayName, phone = a.PhoneNumber ?? "",
        balances = new { RUB = a.Cash }, totalPlayedTime = (long)a.PlayedMs, wonPercent = a.Plays == 0 ? 0 : (double)a.Wins / a.Plays,
        biggestWonAmt = a.BiggestWin > 0 ? new Dictionary<string, double> { ["RUB"] = a.BiggestWin } : new Dictionary<string, double>(),
        vipCompletionStates = VipLevels.Select(l => new
        {
            level = l.Level, completed = a.VipPoints >= l.RequiredPoints, donePoints = a.VipPoints, requiredPoints = l.RequiredPoints
        })
    };

    private string[] VipLines(Account a, VipLevel l) => new[]
    {
        "Điểm VIP cần đạt: " + Number(l.RequiredPoints),
        "Đổi 1 điểm VIP được " + Number(l.CashPerPoint) + " Xu",
        a.VipPoints >= l.RequiredPoints ? "Bạn đã đạt cấp này" : "Bạn còn thiếu " + Number(Math.Ceiling(l.RequiredPoints - a.VipPoints)) + " điểm"
    };

    private static string Number(double value) => value.ToString("#,##0", CultureInfo.InvariantCulture);

    private object ChangePassword(Account a, WebRequest r)
    {
        if (a.PasswordMd5 == null || a.PasswordMd5 != r.Text("oldPwd"))
        {
            return Status("WrongPassword", "Mật khẩu cũ không đúng");
        }
        if (r.Text("newPwd").Length == 0)
        {
            return Status("InvalidPassword", "Mật khẩu mới không được để trống");
        }
        a.PasswordMd5 = r.Text("newPwd");
        return Status("Ok");
    }

    private object UpdateInfo(Account a, WebRequest r)
    {
        string phone = r.Text("phone");
        if (phone.Length < 10 || !phone.All(char.IsDigit))
        {
            return Status("InvalidPhone", "Số điện thoại không hợp lệ");
        }
        a.PhoneNumber = phone;
        a.Sex = int.TryParse(r.Text("sex"), out int sex) ? sex : a.Sex;
        return Status("Ok");
    }

    private object ExchangeVipPoints(Account a, WebRequest r)
    {
        if (!int.TryParse(r.Text("points"), out int points) || points <= 0 || points > a.VipPoints)
        {
            return Status("InvalidPoints", "Điểm VIP trao đổi không hợp lệ");
        }
        int level = VipLevelOf(a);
        double rate = level == 0 ? VipBaseRate : VipLevels[level - 1].CashPerPoint;
        a.VipPoints -= points;
        a.Vip = VipLevelOf(a);
        ChangeCash(a, points * rate, string.Empty);
        return Status("Ok");
    }
}
