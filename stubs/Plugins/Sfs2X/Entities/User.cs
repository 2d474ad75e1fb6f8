// Stand-in for SmartFoxServer 2X's user (Sfs2X.Entities.User): its server id, name and the variables the server sent.
using System.Collections.Generic;
using Sfs2X.Entities.Variables;

namespace Sfs2X.Entities
{
    public class User
    {
        private readonly Dictionary<string, UserVariable> variables = new Dictionary<string, UserVariable>();

        public User(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public int Id { get; private set; }
        public string Name { get; private set; }

        public UserVariable GetVariable(string name) => variables.TryGetValue(name, out UserVariable v) ? v : null;
        public bool ContainsVariable(string name) => variables.ContainsKey(name);

        internal void SetVariable(UserVariable variable)
        {
            variables[variable.Name] = variable;
        }
    }
}
