using System;

/// <summary>
/// Hints for a tutorial popup. The gravity values are combinations of four side bits, and
/// gravityCenter holds all four, so (hints &amp; gravityCenter) picks the gravity out.
/// </summary>
[Flags]
public enum TutorHint
{
	none = 0,
	gravityLeft = 1 << 0,
	gravityRight = 1 << 1,
	gravityTop = 1 << 2,
	gravityBottom = 1 << 3,
	gravityTopLeft = gravityTop | gravityLeft,
	gravityTopRight = gravityTop | gravityRight,
	gravityBottomLeft = gravityBottom | gravityLeft,
	gravityBottomRight = gravityBottom | gravityRight,
	gravityCenter = gravityLeft | gravityRight | gravityTop | gravityBottom,
	forceSingle = 1 << 4,
	forceSpeech = 1 << 5,
	hasInteraction = 1 << 6,
	noArrow = 1 << 7,
	noInjectNext = 1 << 8,
	verticalArrow = 1 << 9,
	verticalArrowReverse = 1 << 10
}

public static class TutorHintExtensions
{
	/// <summary>
	/// True when every bit of flag is set in hints.
	/// </summary>
	public static bool has(this TutorHint hints, TutorHint flag)
	{
		return (hints & flag) == flag;
	}
}
