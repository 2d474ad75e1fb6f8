// Stand-in for SmartFoxServer 2X's connection settings (Sfs2X.Util.ConfigData).
namespace Sfs2X.Util
{
    public class ConfigData
    {
        public string Host = "127.0.0.1";
        public int Port = 9933;
        public string Zone;
    }
}
