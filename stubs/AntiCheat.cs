// Stand-in for the Anti-Cheat Toolkit's ObscuredFloat (CodeStage.AntiCheat.ObscuredTypes): holds a
// plain float and converts to and from it; it does not obscure the value in memory.
namespace CodeStage.AntiCheat.ObscuredTypes {
    public struct ObscuredFloat {
        float value;

        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat { value = value }; }
        public static implicit operator float(ObscuredFloat obscured) { return obscured.value; }
    }
}
