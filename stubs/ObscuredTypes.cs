// Stand-in for the anti-cheat plug-in's value types (CodeStage.AntiCheat.ObscuredTypes): plain
// value holders with implicit conversions both ways; the values are not hidden in memory.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// ToString is not overridden in these stubs, so it gives the type name, unlike the plug-in,
    /// which gives the held value; convert to the plain type before formatting.
    /// </summary>
    public struct ObscuredBool
    {
        readonly bool value;
        ObscuredBool(bool value) { this.value = value; }
        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
        public static implicit operator bool(ObscuredBool value) { return value.value; }
    }

    public struct ObscuredInt
    {
        readonly int value;
        ObscuredInt(int value) { this.value = value; }
        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value.value; }
    }

    public struct ObscuredLong
    {
        readonly long value;
        ObscuredLong(long value) { this.value = value; }
        public static implicit operator ObscuredLong(long value) { return new ObscuredLong(value); }
        public static implicit operator long(ObscuredLong value) { return value.value; }
    }

    public struct ObscuredString
    {
        readonly string value;
        ObscuredString(string value) { this.value = value; }
        public static implicit operator ObscuredString(string value) { return new ObscuredString(value); }
        public static implicit operator string(ObscuredString value) { return value.value; }
    }

    public struct ObscuredFloat
    {
        readonly float value;
        ObscuredFloat(float value) { this.value = value; }
        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
        public static implicit operator float(ObscuredFloat value) { return value.value; }
    }

    public struct ObscuredDouble
    {
        readonly double value;
        ObscuredDouble(double value) { this.value = value; }
        public static implicit operator ObscuredDouble(double value) { return new ObscuredDouble(value); }
        public static implicit operator double(ObscuredDouble value) { return value.value; }
    }
}
