// Stand-in for the game's servers: the mini slot "Trúng Phát Lộc" of InitZone (state, spin) and the Blaze API's top winners.
namespace GameServer;

public record TopWin(string GameType, string Username, double BetAmt, string RoomName, double WonAmt, bool IsJackpot, long Time);

public partial class Server
{
    public const string MiniSlotGame = "MiniSlot", MiniSlotGameType = "MPS_MiniSlot", MiniSlotRoom = "Trúng Phát Lộc";

    // Nine cells, three rows of three reels (cell = row * 3 + reel); a line names the row it takes on each reel.
    public static readonly int[][] MiniSlotLines =
    {
        new[] { 1, 1, 1 }, new[] { 0, 0, 0 }, new[] { 2, 2, 2 }, new[] { 0, 1, 2 }, new[] { 2, 1, 0 },
        new[] { 0, 0, 1 }, new[] { 2, 2, 1 }, new[] { 1, 0, 0 }, new[] { 1, 2, 2 }, new[] { 0, 1, 1 },
        new[] { 2, 1, 1 }, new[] { 1, 1, 0 }, new[] { 1, 1, 2 }, new[] { 0, 1, 0 }, new[] { 2, 1, 2 },
        new[] { 1, 0, 1 }, new[] { 1, 2, 1 }, new[] { 0, 0, 2 }, new[] { 2, 2, 0 }, new[] { 1, 0, 2 }
    };

    // A line of three alike pays the bet times its symbol's rate; three of the last (top) symbol pay the jar.
    public static readonly int[] MiniSlotPays = { 2, 4, 8, 15, 30, 0 };
    public const double MiniSlotJarShare = 0.02;

    // How often each symbol is drawn; the game can be shut (statusMini false).
    public int[] MiniSlotWeights = { 30, 25, 20, 12, 8, 5 };
    public bool MiniSlotOpen = true;

    // Wins recorded for the Blaze API's top winners, of every game type.
    public readonly List<TopWin> TopWins = new();

    [Setup]
    private void AddMiniSlot()
    {
        Command("InitZone", "MINI_SLOT_GET_STATE", (s, p) =>
        {
            int bet = (int)p.GetDouble("mucCuoc");
            SFSObject o = MiniSlotAnswer(MiniSlotRefusal(bet));
            o.PutIntArray("dsMucCuoc", JarBets);
            o.PutDouble("jackpotBanker", JarBets.Contains(bet) ? Math.Round(Jars[(MiniSlotGame, bet)]) : 0);
            s.Send("MINI_SLOT_GET_STATE", o);
        });
        Command("InitZone", "MINI_SLOT_QUAY", MiniSlotSpin);
        Route(Api.Blaze, "api/top-user", r =>
        {
            int size = r.Query.TryGetValue("size", out string n) ? int.Parse(n) : 50;
            r.Query.TryGetValue("gameType", out string gameType);
            return Ok(TopWins.Where(w => gameType == null || w.GameType == gameType).OrderByDescending(w => w.WonAmt).Take(size).Select(w => new
            {
                username = w.Username, betAmt = w.BetAmt, roomName = w.RoomName, wonAmt = w.WonAmt, isJackpot = w.IsJackpot, time = w.Time
            }).ToArray());
        });
    }

    private string MiniSlotRefusal(int bet)
    {
        return !MiniSlotOpen ? "Trúng Phát Lộc đang bảo trì, mời bạn quay lại sau!" : JarBets.Contains(bet) ? null : "Mức cược không hợp lệ!";
    }

    private static SFSObject MiniSlotAnswer(string refusal)
    {
        SFSObject o = SFSObject.NewInstance();
        o.PutBool("statusMini", refusal == null);
        o.PutUtfString("message", refusal ?? "");
        return o;
    }

    // Time between two spins of a session counts as play, up to this much.
    private const double MiniSlotIdleMs = 300000;
    private readonly Dictionary<Session, DateTime> miniSlotLastSpin = new();

    private void MiniSlotSpin(Session s, SFSObject p)
    {
        int bet = (int)p.GetDouble("mucCuoc");
        int[] lines = p.ContainsKey("lines") ? p.GetIntArray("lines").Distinct().ToArray() : new int[0];
        double cost = (double)bet * lines.Length;
        Account a = s.Account;
        string refusal = MiniSlotRefusal(bet)
            ?? (lines.Length == 0 || lines.Any(l => l < 0 || l >= MiniSlotLines.Length) ? "Dòng cược không hợp lệ!" : null)
            ?? (a.Cash < cost ? "Số Sao còn lại của bạn không đủ để thực hiện giao dịch, vui lòng nạp thêm!" : null);
        SFSObject o = MiniSlotAnswer(refusal);
        if (refusal != null)
        {
            s.Send("MINI_SLOT_KQ", o);
            return;
        }
        int[] result = Enumerable.Range(0, 9).Select(_ => MiniSlotSymbol()).ToArray();
        int top = MiniSlotPays.Length - 1;
        int[] won = lines.Where(l => MiniSlotLines[l].Select((row, reel) => result[row * 3 + reel]).Distinct().Count() == 1).ToArray();
        double win = won.Sum(l => (double)bet * MiniSlotPays[result[MiniSlotLines[l][0] * 3]]);
        Jars[(MiniSlotGame, bet)] += cost * MiniSlotJarShare;
        double jackpot = 0;
        if (won.Any(l => result[MiniSlotLines[l][0] * 3] == top))
        {
            jackpot = Math.Round(Jars[(MiniSlotGame, bet)]);
            Jars[(MiniSlotGame, bet)] = JarSeed(bet);
        }
        a.Cash += win + jackpot - cost;
        DateTime now = DateTime.UtcNow;
        double playedMs = miniSlotLastSpin.TryGetValue(s, out DateTime last) ? Math.Min((now - last).TotalMilliseconds, MiniSlotIdleMs) : 0;
        miniSlotLastSpin[s] = now;
        RecordPlay(a, cost, win + jackpot, playedMs);
        if (win + jackpot > 0)
        {
            TopWins.Add(new TopWin(MiniSlotGameType, a.DisplayName, cost, MiniSlotRoom, win + jackpot, jackpot > 0, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()));
        }
        o.PutIntArray("result", result);
        o.PutIntArray("Lines_Result", won);
        o.PutDouble("Win_Cash", win + jackpot);
        o.PutDouble("Jackpot_Cash", jackpot);
        s.Send("MINI_SLOT_KQ", o);
        SFSObject cash = SFSObject.NewInstance();
        cash.PutDouble("userCashAffect", a.Cash);
        s.SendVariables();
        s.Send("PLAYER_CHANGE_CASH", cash);
        if (jackpot > 0)
        {
            AnnounceWin(a, win + jackpot, MiniSlotGame);
        }
    }

    private int MiniSlotSymbol()
    {
        int r = Random.Shared.Next(MiniSlotWeights.Sum()), symbol = 0;
        while ((r -= MiniSlotWeights[symbol]) >= 0)
        {
            symbol++;
        }
        return symbol;
    }
}
