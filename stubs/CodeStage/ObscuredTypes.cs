// Stand-in for CodeStage Anti-Cheat Toolkit's obscured types and detectors. Each type holds its value plainly
// and (de)serializes as that plain value; hiding values from memory editors (the anti-cheat) is not rebuilt,
// so the detectors have nothing to find and never report.
using System;
using Newtonsoft.Json;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public interface IObscured<TSelf, T> where TSelf : IObscured<TSelf, T>
    {
        T Plain { get; }
        static abstract TSelf From(T value);
    }

    public sealed class ObscuredJsonConverter<TO, T> : JsonConverter<TO> where TO : IObscured<TO, T>
    {
        public override void WriteJson(JsonWriter writer, TO value, JsonSerializer serializer) => serializer.Serialize(writer, value.Plain);
        public override TO ReadJson(JsonReader reader, Type objectType, TO existing, bool hasExisting, JsonSerializer serializer)
            => TO.From(reader.TokenType == JsonToken.Null ? default : serializer.Deserialize<T>(reader));
    }

    [Serializable, JsonConverter(typeof(ObscuredJsonConverter<ObscuredInt, int>))]
    public struct ObscuredInt : IObscured<ObscuredInt, int>
    {
        private int value;
        public ObscuredInt(int value) { this.value = value; }
        public int Plain => value;
        public static ObscuredInt From(int v) => new ObscuredInt(v);
        public static implicit operator ObscuredInt(int v) => new ObscuredInt(v);
        public static implicit operator int(ObscuredInt o) => o.value;
        public static ObscuredInt operator ++(ObscuredInt o) => new ObscuredInt(o.value + 1);
        public override bool Equals(object o) => value.Equals(o is ObscuredInt x ? x.value : o);
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => value.ToString();
    }

    [Serializable, JsonConverter(typeof(ObscuredJsonConverter<ObscuredLong, long>))]
    public struct ObscuredLong : IObscured<ObscuredLong, long>
    {
        private long value;
        public ObscuredLong(long value) { this.value = value; }
        public long Plain => value;
        public static ObscuredLong From(long v) => new ObscuredLong(v);
        public static implicit operator ObscuredLong(long v) => new ObscuredLong(v);
        public static implicit operator long(ObscuredLong o) => o.value;
        public override bool Equals(object o) => value.Equals(o is ObscuredLong x ? x.value : o);
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => value.ToString();
    }

    [Serializable, JsonConverter(typeof(ObscuredJsonConverter<ObscuredFloat, float>))]
    public struct ObscuredFloat : IObscured<ObscuredFloat, float>
    {
        private float value;
        public ObscuredFloat(float value) { this.value = value; }
        public float Plain => value;
        public static ObscuredFloat From(float v) => new ObscuredFloat(v);
        public static implicit operator ObscuredFloat(float v) => new ObscuredFloat(v);
        public static implicit operator float(ObscuredFloat o) => o.value;
        public override bool Equals(object o) => value.Equals(o is ObscuredFloat x ? x.value : o);
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => value.ToString();
    }

    [Serializable, JsonConverter(typeof(ObscuredJsonConverter<ObscuredDouble, double>))]
    public struct ObscuredDouble : IObscured<ObscuredDouble, double>
    {
        private double value;
        public ObscuredDouble(double value) { this.value = value; }
        public double Plain => value;
        public static ObscuredDouble From(double v) => new ObscuredDouble(v);
        public static implicit operator ObscuredDouble(double v) => new ObscuredDouble(v);
        public static implicit operator double(ObscuredDouble o) => o.value;
        public override bool Equals(object o) => value.Equals(o is ObscuredDouble x ? x.value : o);
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => value.ToString();
    }

    [Serializable, JsonConverter(typeof(ObscuredJsonConverter<ObscuredBool, bool>))]
    public struct ObscuredBool : IObscured<ObscuredBool, bool>
    {
        private bool value;
        public ObscuredBool(bool value) { this.value = value; }
        public bool Plain => value;
        public static ObscuredBool From(bool v) => new ObscuredBool(v);
        public static implicit operator ObscuredBool(bool v) => new ObscuredBool(v);
        public static implicit operator bool(ObscuredBool o) => o.value;
        public override bool Equals(object o) => value.Equals(o is ObscuredBool x ? x.value : o);
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => value.ToString();
    }

    // Null is kept as null, like a string field.
    [Serializable, JsonConverter(typeof(ObscuredJsonConverter<ObscuredString, string>))]
    public struct ObscuredString : IObscured<ObscuredString, string>
    {
        private string value;
        public ObscuredString(string value) { this.value = value; }
        public string Plain => value;
        public static ObscuredString From(string v) => new ObscuredString(v);
        public static implicit operator ObscuredString(string v) => new ObscuredString(v);
        public static implicit operator string(ObscuredString o) => o.value;
        public override bool Equals(object o) => Equals(value, o is ObscuredString x ? x.value : o);
        public override int GetHashCode() => value == null ? 0 : value.GetHashCode();
        public override string ToString() => value;
    }
}

namespace CodeStage.AntiCheat.Detectors
{
    // The game's HackDetector is wired to these in its scene. Nothing is hidden, so there is nothing to detect.
    public static class ObscuredCheatingDetector
    {
        public static void StartDetection(Action onDetected) { }
    }

    public static class SpeedHackDetector
    {
        public static void StartDetection(Action onDetected) { }
    }
}
