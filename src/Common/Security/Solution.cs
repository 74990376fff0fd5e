/*
 * Holds one security product's name and raw state; ToString prints name X with state 5 as "X (5)".
 */
namespace TalvaVel.Common.Security
{
    internal class Solution
    {
        public Solution(string name, uint state)
        {
            Name = name;
            State = state;
        }

        public string Name { get; private set; }

        public uint State { get; private set; }

        public override string ToString()
        {
            return Name + " (" + State + ")";
        }
    }
}
