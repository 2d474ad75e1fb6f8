// Stand-in for the game's servers: the Slot zone (rooms Diamond, HoaQua, AiCap: bets, free spins) and the big-win broadcast.
namespace GameServer;

public partial class Account
{
    // Free spins left per slot room, one count a bet of JarBets.
    public Dictionary<string, int[]> SlotFree = new();
}

public partial class Server
{
    public static readonly string[] SlotRooms = { "Diamond", "HoaQua", "AiCap" };

    [Setup]
    private void AddSlotZone()
    {
        foreach (string room in SlotRooms)
        {
            rooms.Add(("Slot", room));
        }
        Command("Slot", "GET_GAME_INFO", (s, p) =>
        {
            SFSObject info = SFSObject.NewInstance();
            info.PutUtfString("rooms", string.Join(",", SlotRooms));
            s.Send("GET_GAME_INFO", info);
        });
        Command("Slot", "GET_ROOM_INFO", (s, p) =>
        {
            if (!SlotRooms.Contains(s.Room))
            {
                Console.WriteLine($"SmartFox: GET_ROOM_INFO outside a slot room ({s.Room})");
                return;
            }
            int[] free = SlotFreeSpins(s.Account, s.Room);
            SFSObject info = SFSObject.NewInstance();
            for (int i = 0; i < JarBets.Length; i++)
            {
                info.PutDouble("Bet_" + (i + 1), JarBets[i]);
                info.PutInt("Free_" + (i + 1), free[i]);
            }
            s.Send("GET_ROOM_INFO", info);
        });
    }

    public int[] SlotFreeSpins(Account account, string room) =>
        account.SlotFree.TryGetValue(room, out int[] free) ? free : account.SlotFree[room] = new int[JarBets.Length];

    // A big win, announced to every zone: the winner's name, the win and the room it was won in.
    public void AnnounceWin(Account winner, double winCash, string room)
    {
        SFSObject win = SFSObject.NewInstance();
        win.PutUtfString("userName", winner.DisplayName);
        win.PutDouble("winCash", winCash);
        win.PutUtfString("roomName", room);
        foreach (string zone in Settings.Zones)
        {
            Push(zone, "broadCast", win);
        }
    }
}
