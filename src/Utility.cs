using System;
using System.Globalization;
using System.Text;
using UnityEngine;

public class Utility {

	// The first n characters of s.
	public static string Truncate(string s, int n) {
		if(s == null || s.Length <= n)
			return s;
		return s.Substring(0, n);
	}

	// Wraps s at spaces so that no line passes n characters; a longer word keeps a line of its own.
	public static string Break(string s, int n) {
		if(string.IsNullOrEmpty(s))
			return s;
		StringBuilder result = new StringBuilder();
		string[] lines = s.Split('\n');
		for(int i = 0; i < lines.Length; i++) {
			if(i > 0)
				result.Append('\n');
			int lineLength = 0;
			bool first = true;
			foreach(string word in lines[i].Split(' ')) {
				if(!first && lineLength + 1 + word.Length > n) {
					result.Append('\n');
					lineLength = 0;
				}
				else if(!first) {
					result.Append(' ');
					lineLength++;
				}
				result.Append(word);
				lineLength += word.Length;
				first = false;
			}
		}
		return result.ToString();
	}

	public static int getRandomSign() {
		return getRandomBool() ? 1 : -1;
	}

	public static bool getRandomBool() {
		return UnityEngine.Random.Range(0, 2) == 0;
	}

	// value changed by a random fraction of itself, up to deviation either way.
	public static float getRandomDeviation(float value, float deviation) {
		return value * (1f + UnityEngine.Random.Range(-deviation, deviation));
	}

	// value grown by percent (negative: shrunk).
	public static float AddPercent(float percent, float value) {
		return value * (1f + percent / 100f);
	}

	// "12,500", or with useK "12.5K" and "1.2M" (rounded down, so a counter never shows more than there is).
	public static string getNumberString(int number, bool useK) {
		if(useK && Math.Abs(number) >= 1000000)
			return (Math.Truncate(number / 100000.0) / 10).ToString("0.#", CultureInfo.InvariantCulture) + "M";
		if(useK && Math.Abs(number) >= 1000)
			return (Math.Truncate(number / 100.0) / 10).ToString("0.#", CultureInfo.InvariantCulture) + "K";
		return number.ToString("#,0", CultureInfo.InvariantCulture);
	}

	// The number in a price text: "02.99$" gives "2.99".
	public static string getCurrencyString(string price) {
		if(price == null)
			return null;
		StringBuilder digits = new StringBuilder();
		foreach(char c in price) {
			if(char.IsDigit(c) || c == '.')
				digits.Append(c);
		}
		decimal value;
		if(decimal.TryParse(digits.ToString(), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out value))
			return value.ToString(CultureInfo.InvariantCulture);
		return digits.ToString();
	}
}
