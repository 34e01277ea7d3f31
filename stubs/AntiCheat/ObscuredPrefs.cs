// Stand-in for Anti-Cheat Toolkit's ObscuredPrefs: values stored XOR-encrypted (random key byte, Base64) as PlayerPrefs strings.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        static void Write(string key, string text)
        {
            byte k = (byte)System.Random.Shared.Next(1, 256);
            byte[] b = Encoding.UTF8.GetBytes(text);
            for (int i = 0; i < b.Length; i++) b[i] ^= k;
            PlayerPrefs.SetString(key, k.ToString("x2") + Convert.ToBase64String(b));
        }

        static string Read(string key)
        {
            if (!PlayerPrefs.HasKey(key)) return null;
            try
            {
                string s = PlayerPrefs.GetString(key, "");
                byte k = byte.Parse(s.Substring(0, 2), NumberStyles.HexNumber);
                byte[] b = Convert.FromBase64String(s.Substring(2));
                for (int i = 0; i < b.Length; i++) b[i] ^= k;
                return Encoding.UTF8.GetString(b);
            }
            catch (Exception) { return null; }
        }

        public static void SetInt(string key, int value) { Write(key, value.ToString(Inv)); }
        public static void SetLong(string key, long value) { Write(key, value.ToString(Inv)); }
        public static void SetFloat(string key, float value) { Write(key, value.ToString("R", Inv)); }

        // Numbers read back whichever numeric Set stored them.
        public static long GetLong(string key, long defaultValue = 0)
        {
            string s = Read(key);
            long l;
            double d;
            if (s != null && long.TryParse(s, NumberStyles.Integer, Inv, out l)) return l;
            if (s != null && double.TryParse(s, NumberStyles.Float, Inv, out d)) return (long)d;
            return defaultValue;
        }
        public static int GetInt(string key, int defaultValue = 0) { return (int)GetLong(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f)
        {
            string s = Read(key);
            double d;
            return s != null && double.TryParse(s, NumberStyles.Float, Inv, out d) ? (float)d : defaultValue;
        }

        public static void DeleteKey(string key) { PlayerPrefs.DeleteKey(key); }
    }
}
