// Stand-in for the game's servers: the stand-in's own settings (contacts, feature switches, starting balance, keys, bundles).
namespace GameServer;

public class Settings
{
    public const string Host = "127.0.0.1";
    public const int MainPort = 18080, BlazePort = 18081, SfsPort = 9933;

    public string SecretKey = "VXSecretKey2017";
    public string InitZone = "InitZone";
    public string[] Zones = { "InitZone", "Slot" };

    public string Email = "hotro@vuaxeng.vn";
    public string HotLine = "0900000000";
    public string Fanpage = "https://www.facebook.com/vuaxeng";
    public bool AppInReview = false;
    public bool CardBuyEnable = true, CardChargeEnable = true, ItemBuyEnable = true, SmsEnable = true;
    public bool BrokersEnable = true, IapEnable = false;

    public double StartingCash = 100000;
    public string DefaultAvatar = "res://01";

    public Dictionary<string, (int Version, string[] Assets)> Bundles = new()
    {
        ["hudcanvas"] = (1, new[] { "HUDCanvas" })
    };
}
