// Stand-in for SmartFoxServer 2X's room (Sfs2X.Entities.Room).
namespace Sfs2X.Entities
{
    public class Room
    {
        public Room(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public int Id { get; private set; }
        public string Name { get; private set; }
    }
}
