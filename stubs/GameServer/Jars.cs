// Stand-in for the game's servers: the jackpot jars of the three slots and the mini slot, per bet, pushed as LIST_JACKPOT.
using System.Text.Json;

namespace GameServer;

public partial class Server
{
    public static readonly string[] JarGames = { "Diamond", "HoaQua", "AiCap", "MiniSlot" };
    public static readonly int[] JarBets = { 100, 1000, 10000 };

    // The jar of a game at a bet; a jar starts at its seed, bet x 500, and grows with play.
    public readonly Dictionary<(string Game, int Bet), double> Jars = new();

    public double JarSeed(int bet) => bet * 500.0;

    [Setup]
    private void AddJars()
    {
        foreach (string game in JarGames)
        {
            foreach (int bet in JarBets)
            {
                Jars[(game, bet)] = JarSeed(bet);
            }
        }
        Every(TimeSpan.FromSeconds(2), PushJars);
    }

    // LIST_JACKPOT: one key a bet ("100", "1000", "10000"), each a JSON object of the games' jars at that bet.
    public void PushJars()
    {
        SFSObject jars = SFSObject.NewInstance();
        foreach (int bet in JarBets)
        {
            jars.PutUtfString(bet.ToString(), JsonSerializer.Serialize(JarGames.ToDictionary(g => g, g => Math.Round(Jars[(g, bet)]))));
        }
        foreach (string zone in Settings.Zones)
        {
            Push(zone, "LIST_JACKPOT", jars);
        }
    }
}
