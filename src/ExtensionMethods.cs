using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using view.common;

/// <summary>
/// The project's extension helpers: translation, number and date text, input checks, deep copies
/// and UI layout.
/// </summary>
public static class ExtensionMethods
{
	private static readonly DateTime _epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	private static readonly Regex _emailRegex = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");
	private const int PasswordMinLength = 6;

	//TEXT

	/// <summary>
	/// The key's text in the current language with args filled in; a missing key gives the key.
	/// </summary>
	public static string Translate(this string key, params string[] args)
	{
		return LocalizationManager.instance.translate(key, args);
	}

	/// <summary>
	/// Groups the digits of a whole number by thousands: "1234567" gives "1,234,567". Text that is
	/// not a whole number is returned as it is.
	/// </summary>
	public static string ToFormatedDigit(this string digits)
	{
		long value;
		if (!long.TryParse(digits, NumberStyles.Integer, CultureInfo.InvariantCulture, out value)) {
			return digits;
		}
		return value.ToString("#,0", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// "John Smith" gives "J. Smith"; a single name is kept.
	/// </summary>
	public static string ToShortPersonName(this string name)
	{
		if (string.IsNullOrEmpty(name)) {
			return name;
		}
		string[] parts = name.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length < 2) {
			return name.Trim();
		}
		return parts[0].Substring(0, 1) + ". " + string.Join(" ", parts, 1, parts.Length - 1);
	}

	//CHECKS

	public static bool IsValidEMail(this string email)
	{
		return !string.IsNullOrEmpty(email) && _emailRegex.IsMatch(email.Trim());
	}

	/// <summary>
	/// At least six characters and no white space.
	/// </summary>
	public static bool isValidPassword(this string password)
	{
		if (string.IsNullOrEmpty(password) || password.Length < PasswordMinLength) {
			return false;
		}
		foreach (char c in password) {
			if (char.IsWhiteSpace(c)) {
				return false;
			}
		}
		return true;
	}

	//DATES

	/// <summary>
	/// The local time of a Unix timestamp in seconds. The receiver is not read.
	/// </summary>
	public static DateTime ConvertFromUnixTimestamp(this DateTime date, int timestamp)
	{
		return _epoch.AddSeconds(timestamp).ToLocalTime();
	}

	/// <summary>
	/// A Unix timestamp as { date "dd.MM.yyyy", time "HH:mm" } in local time. The receiver is not
	/// read.
	/// </summary>
	public static string[] GetDateStr(this DateTime date, int timestamp)
	{
		DateTime local = date.ConvertFromUnixTimestamp(timestamp);
		return new string[] {
			local.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture),
			local.ToString("HH:mm", CultureInfo.InvariantCulture)
		};
	}

	/// <summary>
	/// The month's three-letter name translated in the current language, keyed "JAN" to "DEC".
	/// </summary>
	public static string ToShortMonthName(this DateTime date)
	{
		return date.ToString("MMM", CultureInfo.InvariantCulture).ToUpper().Translate();
	}

	//COPIES

	/// <summary>
	/// A copy of source and of every object it reaches, fields and collections included. Engine
	/// objects (UnityEngine.Object) and delegates are shared, not copied.
	/// </summary>
	public static T DeepClone<T>(this T source)
	{
		return (T)deepCopy(source, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
	}

	private static readonly MethodInfo _memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

	private static object deepCopy(object source, Dictionary<object, object> copies)
	{
		if (source == null) {
			return null;
		}
		Type type = source.GetType();
		if (type.IsPrimitive || type.IsEnum || source is string || source is decimal || source is UnityEngine.Object || source is Delegate || source is Type) {
			return source;
		}
		object done;
		if (copies.TryGetValue(source, out done)) {
			return done;
		}
		if (type.IsArray) {
			Array array = (Array)source;
			Array arrayCopy = (Array)array.Clone();
			copies[source] = arrayCopy;
			if (!type.GetElementType().IsPrimitive) {
				int[] index = new int[array.Rank];
				copyArrayItems(array, arrayCopy, index, 0, copies);
			}
			return arrayCopy;
		}
		object copy = _memberwiseClone.Invoke(source, null);
		copies[source] = copy;
		for (Type t = type; t != null && t != typeof(object); t = t.BaseType) {
			foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (field.FieldType.IsPrimitive || field.FieldType.IsEnum || field.FieldType.IsPointer) {
					continue;
				}
				field.SetValue(copy, deepCopy(field.GetValue(source), copies));
			}
		}
		return copy;
	}

	private static void copyArrayItems(Array source, Array copy, int[] index, int dimension, Dictionary<object, object> copies)
	{
		for (int i = source.GetLowerBound(dimension); i <= source.GetUpperBound(dimension); i++) {
			index[dimension] = i;
			if (dimension < source.Rank - 1) {
				copyArrayItems(source, copy, index, dimension + 1, copies);
			} else {
				copy.SetValue(deepCopy(source.GetValue(index), copies), index);
			}
		}
	}

	//UI

	public static MinMax2 toViewport(this RectTransform rt)
	{
		return meow.toViewport(rt);
	}

	public static Vector2 V2S(this Vector2 v)
	{
		return meow.V2S(v);
	}

	/// <summary>
	/// Screen to viewport units, the inverse of V2S.
	/// </summary>
	public static Vector2 S2V(this Vector2 v)
	{
		return new Vector2(v.x / Screen.width, v.y / Screen.height);
	}

	/// <summary>
	/// Vertical scroll position: 1 top, 0 bottom.
	/// </summary>
	public static void moveTo(this ItemList list, float pos)
	{
		meow.moveTo(list, pos, -1);
	}

	public static void setAlpha(this Image img, float alpha)
	{
		Color c = img.color;
		c.a = alpha;
		img.color = c;
	}

	/// <summary>
	/// Colours a 0-100 stat: 75 and up green, 40 to 74 yellow, below 40 red.
	/// </summary>
	public static void updateValueColor(this Image img, int value)
	{
		Color color;
		if (value >= 75) {
			ColorUtility.TryParseHtmlString("#7CC843FF", out color);
		} else if (value >= 40) {
			ColorUtility.TryParseHtmlString("#C8C343FF", out color);
		} else {
			ColorUtility.TryParseHtmlString("#C84343FF", out color);
		}
		img.color = color;
	}

	public static TransformData getTransformData(this RectTransform rt)
	{
		TransformData data = new TransformData();
		data.localPosition = rt.localPosition;
		data.localRotation = rt.localRotation;
		data.localScale = rt.localScale;
		data.sizeDelta = rt.sizeDelta;
		data.anchoredPosition = rt.anchoredPosition;
		data.anchorMax = rt.anchorMax;
		data.anchorMin = rt.anchorMin;
		return data;
	}

	/// <summary>
	/// Anchors and size first, so the position is placed against the restored anchors.
	/// </summary>
	public static void setTransformData(this RectTransform rt, TransformData data)
	{
		rt.anchorMin = data.anchorMin;
		rt.anchorMax = data.anchorMax;
		rt.sizeDelta = data.sizeDelta;
		rt.localPosition = data.localPosition;
		rt.anchoredPosition = data.anchoredPosition;
		rt.localRotation = data.localRotation;
		rt.localScale = data.localScale;
	}
}
