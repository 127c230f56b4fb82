// Stand-in for Unity's small engine helpers: UnityEngine.Screen and Resolution (a 1920x1080 screen), SystemInfo (this
// machine's values) with DeviceType / NPOTSupport / Rendering.GraphicsDeviceType, Input and Touch (a button the host holds or taps, no touch),
// the attributes HideInInspector / RequireComponent / SpaceAttribute / RangeAttribute, and ColorUtility.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }

		public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1920 x 1080 here; Unity reports the real screen or window size.
		/// </summary>
		public static int width => 1920;
		public static int height => 1080;
		public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
	}

	public enum DeviceType
	{
		Desktop = 3
	}

	public enum NPOTSupport
	{
		None = 0
	}

	// a player without a graphics device: the values Unity reports when it runs with no graphics
	public static class SystemInfo
	{
		public static string deviceModel => "PC";
		public static string deviceName => Environment.MachineName;
		public static DeviceType deviceType => DeviceType.Desktop;
		public static string deviceUniqueIdentifier
		{
			get
			{
				using (var sha = System.Security.Cryptography.SHA1.Create())
				{
					byte[] h = sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
					return BitConverter.ToString(h).Replace("-", "").ToLowerInvariant();
				}
			}
		}
		public static string operatingSystem => System.Runtime.InteropServices.RuntimeInformation.OSDescription;
		public static int processorCount => Environment.ProcessorCount;
		public static string processorType => System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString();
		public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
		public static string graphicsDeviceName => "Null Device";
		public static Rendering.GraphicsDeviceType graphicsDeviceType => Rendering.GraphicsDeviceType.Null;
		public static string graphicsDeviceVendor => "Unity Technologies";
		public static string graphicsDeviceVersion => "NULL 1.0 [1.0]";
		public static int graphicsMemorySize => 0;
		public static bool graphicsMultiThreaded => false;
		public static int graphicsShaderLevel => 0;
		public static int maxTextureSize => 0;
		public static NPOTSupport npotSupport => NPOTSupport.None;
		public static bool supportsImageEffects => false;
		public static bool supportsInstancing => false;
		public static bool supportsShadows => false;
	}

	public struct Touch
	{
		public int fingerId { get; }
	}

	// no touch screen; the mouse only has the left button that the host holds down (EngineHost.pointerHeld) or taps
	// (EngineHost.pointerPress: pressed in that frame), at (0, 0)
	public static class Input
	{
		public static bool multiTouchEnabled => true;
		public static int touchCount => 0;
		/// <summary>
		/// Always (0, 0) here, where Unity gives the pointer's position in pixels.
		/// </summary>
		public static Vector3 mousePosition => Vector3.zero;
		public static bool GetMouseButton(int button) => button == 0 && EngineHost.pointerHeld;
		public static bool GetMouseButtonDown(int button) => button == 0 && EngineHost.pointerPress != null;
		/// <summary>
		/// Never true in this stub; Unity reports true in the frame a button is released.
		/// </summary>
		public static bool GetMouseButtonUp(int button) => false;
		public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public Type m_Type1;
		public Type m_Type2;

		/// <summary>
		/// Only the one-type constructor exists here; Unity also has constructors taking two or
		/// three types, which fill m_Type1 and m_Type2.
		/// </summary>
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
	public class PropertyAttribute : Attribute
	{
	}

	public sealed class SpaceAttribute : PropertyAttribute
	{
		public readonly float height;

		public SpaceAttribute(float height) { this.height = height; }
	}

	public sealed class RangeAttribute : PropertyAttribute
	{
		public readonly float min;
		public readonly float max;

		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}

	public static class ColorUtility
	{
		public static string ToHtmlStringRGB(Color color) => Hex(color.r) + Hex(color.g) + Hex(color.b);

		static string Hex(float v) => ((int)Math.Round(Mathf.Clamp01(v) * 255f)).ToString("X2");

		// "#RGB", "#RGBA", "#RRGGBB", "#RRGGBBAA"
		public static bool TryParseHtmlString(string htmlString, out Color color)
		{
			color = new Color(0f, 0f, 0f, 1f);
			// Any string not starting with '#' fails here, whereas Unity also accepts named
			// colours such as red or blue.
			if (string.IsNullOrEmpty(htmlString) || htmlString[0] != '#') return false;
			string h = htmlString.Substring(1);
			if (h.Length == 3 || h.Length == 4)
			{
				string full = "";
				foreach (char c in h) full += new string(c, 2);
				h = full;
			}
			if (h.Length != 6 && h.Length != 8) return false;
			if (!uint.TryParse(h, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v)) return false;
			if (h.Length == 6) v = (v << 8) | 0xFF;
			color = new Color(((v >> 24) & 0xFF) / 255f, ((v >> 16) & 0xFF) / 255f, ((v >> 8) & 0xFF) / 255f, (v & 0xFF) / 255f);
			return true;
		}
	}
}

namespace UnityEngine.Rendering
{
	public enum GraphicsDeviceType
	{
		Null = 4
	}
}
