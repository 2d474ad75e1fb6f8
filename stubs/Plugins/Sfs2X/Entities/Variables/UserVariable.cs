// Stand-in for SmartFoxServer 2X's user variable (Sfs2X.Entities.Variables.UserVariable): a named value of one type.
namespace Sfs2X.Entities.Variables
{
    public class UserVariable
    {
        private readonly object value;

        public UserVariable(string name, object value)
        {
            Name = name;
            this.value = value;
        }

        public string Name { get; private set; }
        public string GetStringValue() => (string)value;
        public double GetDoubleValue() => (double)value;
        public int GetIntValue() => (int)value;
        public bool GetBoolValue() => (bool)value;
    }
}
