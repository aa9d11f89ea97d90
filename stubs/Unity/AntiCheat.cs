// Stand-in for Anti-Cheat Toolkit's ObscuredInt: an int kept in memory XOR-ed with a random key.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt
    {
        static readonly int key = System.Random.Shared.Next();
        int hidden;

        public static implicit operator ObscuredInt(int value) => new ObscuredInt { hidden = value ^ key };
        public static implicit operator int(ObscuredInt value) => value.hidden ^ key;
        public override string ToString() => ((int)this).ToString();
    }
}
