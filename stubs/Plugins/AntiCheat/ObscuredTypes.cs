// Stand-in for Anti-Cheat Toolkit: Obscured types hold their value and convert to and from the plain type; ObscuredPrefs store through PlayerPrefs.
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>Reads and writes an Obscured value as its plain value, so saved JSON holds numbers and strings.</summary>
    class ObscuredConverter : JsonConverter
    {
        public override bool CanConvert(Type t) => true;
        static Type Plain(Type t) =>
            t == typeof(ObscuredInt) ? typeof(int) : t == typeof(ObscuredUInt) ? typeof(uint) : t == typeof(ObscuredLong) ? typeof(long) :
            t == typeof(ObscuredBool) ? typeof(bool) : typeof(string);
        public override object ReadJson(JsonReader reader, Type t, object existing, JsonSerializer s)
        {
            object v = s.Deserialize(reader, Plain(t));
            return t == typeof(ObscuredInt) ? (ObscuredInt)(int)v : t == typeof(ObscuredUInt) ? (ObscuredUInt)(uint)v :
                t == typeof(ObscuredLong) ? (ObscuredLong)(long)v : t == typeof(ObscuredBool) ? (ObscuredBool)(bool)v : (object)(ObscuredString)(string)v;
        }
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer s) =>
            s.Serialize(writer, value switch
            {
                ObscuredInt i => (int)i, ObscuredUInt u => (uint)u, ObscuredLong l => (long)l, ObscuredBool b => (bool)b, ObscuredString str => (string)str, _ => null,
            });
    }

    [Serializable, JsonConverter(typeof(ObscuredConverter))]
    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        /// <summary>
        /// This stub keeps the plain value, as its other Obscured types do. Anti-Cheat Toolkit
        /// keeps these values encrypted in memory with a crypto key.
        /// </summary>
        [SerializeField] int value;
        public ObscuredInt(int value) { this.value = value; }
        public static implicit operator ObscuredInt(int v) => new ObscuredInt(v);
        public static implicit operator int(ObscuredInt v) => v.value;
        public static ObscuredInt operator ++(ObscuredInt v) => v.value + 1;
        public static ObscuredInt operator --(ObscuredInt v) => v.value - 1;
        public bool Equals(ObscuredInt other) => value == other.value;
        public override bool Equals(object obj) => obj is ObscuredInt o && Equals(o);
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => value.ToString();
    }

    [Serializable, JsonConverter(typeof(ObscuredConverter))]
    public struct ObscuredUInt : IEquatable<ObscuredUInt>
    {
        [SerializeField] uint value;
        public ObscuredUInt(uint value) { this.value = value; }
        public static implicit operator ObscuredUInt(uint v) => new ObscuredUInt(v);
        public static implicit operator uint(ObscuredUInt v) => v.value;
        public static ObscuredUInt operator ++(ObscuredUInt v) => v.value + 1;
        public static ObscuredUInt operator --(ObscuredUInt v) => v.value - 1;
        public bool Equals(ObscuredUInt other) => value == other.value;
        public override bool Equals(object obj) => obj is ObscuredUInt o && Equals(o);
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => value.ToString();
    }

    [Serializable, JsonConverter(typeof(ObscuredConverter))]
    public struct ObscuredLong : IEquatable<ObscuredLong>
    {
        [SerializeField] long value;
        public ObscuredLong(long value) { this.value = value; }
        public static implicit operator ObscuredLong(long v) => new ObscuredLong(v);
        public static implicit operator long(ObscuredLong v) => v.value;
        public static ObscuredLong operator ++(ObscuredLong v) => v.value + 1;
        public static ObscuredLong operator --(ObscuredLong v) => v.value - 1;
        public bool Equals(ObscuredLong other) => value == other.value;
        public override bool Equals(object obj) => obj is ObscuredLong o && Equals(o);
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => value.ToString();
    }

    [Serializable, JsonConverter(typeof(ObscuredConverter))]
    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        [SerializeField] bool value;
        public ObscuredBool(bool value) { this.value = value; }
        public static implicit operator ObscuredBool(bool v) => new ObscuredBool(v);
        public static implicit operator bool(ObscuredBool v) => v.value;
        public bool Equals(ObscuredBool other) => value == other.value;
        public override bool Equals(object obj) => obj is ObscuredBool o && Equals(o);
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => value.ToString();
    }

    [Serializable, JsonConverter(typeof(ObscuredConverter))]
    public sealed class ObscuredString : IEquatable<ObscuredString>
    {
        [SerializeField] string value;
        ObscuredString() : this("") { }
        public ObscuredString(string value) { this.value = value; }
        public static implicit operator ObscuredString(string v) => v == null ? null : new ObscuredString(v);
        public static implicit operator string(ObscuredString v) => v?.value;
        public static bool operator ==(ObscuredString a, ObscuredString b) => (string)a == (string)b;
        public static bool operator !=(ObscuredString a, ObscuredString b) => !(a == b);
        public bool Equals(ObscuredString other) => other is not null && value == other.value;
        public override bool Equals(object obj) => obj is ObscuredString o && Equals(o);
        public override int GetHashCode() => value?.GetHashCode() ?? 0;
        public override string ToString() => value;
    }

    public static class ObscuredPrefs
    {
        /// <summary>
        /// This stub stores plain values in PlayerPrefs under a fixed prefix. Anti-Cheat Toolkit's
        /// ObscuredPrefs encrypts keys and values before storing them.
        /// </summary>
        const string Prefix = "obscured.";
        public static bool HasKey(string key) => PlayerPrefs.HasKey(Prefix + key);
        public static void DeleteKey(string key) => PlayerPrefs.DeleteKey(Prefix + key);
        public static void SetInt(string key, int value) => PlayerPrefs.SetInt(Prefix + key, value);
        public static int GetInt(string key, int defaultValue = 0) => PlayerPrefs.GetInt(Prefix + key, defaultValue);
        public static void SetUInt(string key, uint value) => PlayerPrefs.SetString(Prefix + key, value.ToString());
        public static uint GetUInt(string key, uint defaultValue = 0) => uint.TryParse(PlayerPrefs.GetString(Prefix + key, ""), out var v) ? v : defaultValue;
        public static void SetBool(string key, bool value) => PlayerPrefs.SetInt(Prefix + key, value ? 1 : 0);
        public static bool GetBool(string key, bool defaultValue = false) => HasKey(key) ? PlayerPrefs.GetInt(Prefix + key) != 0 : defaultValue;
        public static void SetString(string key, string value) => PlayerPrefs.SetString(Prefix + key, value);
        public static string GetString(string key, string defaultValue = "") => PlayerPrefs.GetString(Prefix + key, defaultValue);
    }
}
