/*
 * Static, writable tile image size and pixel-per-meter values that every reader shares.
 */
using UnityEngine;

public class SMapGlobalConfig {

	public static float TileImageWidth = 144;
	public static float TileImageHeight = 72;
	public static float PixelPerMeter = 24;

}
