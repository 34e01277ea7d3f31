// Stand-in for Anti-Cheat Toolkit's obscured types: values kept XOR-encrypted with a random key, converting implicitly.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredBool
    {
        /// <summary>
        /// Only the key and the hidden value are held. Unlike the toolkit, no plain decoy copy is
        /// kept, so changes made to memory are not reported to any cheating detector.
        /// </summary>
        byte key, hidden;
        public ObscuredBool(bool value) { key = (byte)Random.Shared.Next(1, 256); hidden = (byte)((value ? 1 : 0) ^ key); }
        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
        public static implicit operator bool(ObscuredBool o) { return (o.hidden ^ o.key) != 0; }
        public override string ToString() { return ((bool)this).ToString(); }
    }

    [Serializable]
    public struct ObscuredLong
    {
        long key, hidden;
        public ObscuredLong(long value) { key = Random.Shared.NextInt64(1, long.MaxValue); hidden = value ^ key; }
        public static implicit operator ObscuredLong(long value) { return new ObscuredLong(value); }
        public static implicit operator long(ObscuredLong o) { return o.hidden ^ o.key; }
        public override string ToString() { return ((long)this).ToString(); }
    }

    [Serializable]
    public sealed class ObscuredString
    {
        readonly char key = (char)Random.Shared.Next(1, 0x7fff);
        string hidden;

        public ObscuredString(string value) { hidden = Xor(value); }
        string Xor(string s)
        {
            if (s == null) return null;
            char[] c = s.ToCharArray();
            for (int i = 0; i < c.Length; i++) c[i] ^= key;
            return new string(c);
        }

        // The stored (encrypted) form.
        public void SetEncrypted(string encrypted) { hidden = encrypted; }

        public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }
        public static implicit operator string(ObscuredString o) { return (object)o == null ? null : o.Xor(o.hidden); }
        public static bool operator ==(ObscuredString a, ObscuredString b) { return (string)a == (string)b; }
        public static bool operator !=(ObscuredString a, ObscuredString b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is ObscuredString && this == (ObscuredString)obj; }
        public override int GetHashCode() { string s = this; return s == null ? 0 : s.GetHashCode(); }
        public override string ToString() { return this; }
    }
}
