using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Mesh Reversing
/// https://answers.unity.com/questions/1050456/how-to-invert-a-mesh-1.html
/// </summary>
public static class TriangleUtil {
	/// <summary>
	/// Inverts the faces of a single byte triangle
	/// </summary>
	/// <param name="src">The source array to convert</param>
	/// <returns>An IEnumerable that can iterate inverted data</returns>
	public static IEnumerable<int> FlipTriangle(IEnumerable<byte> src) => FlipTriangle(src.Select(x => (int)x));
	/// <summary>
	/// Inverts the faces of a double byte triangle
	/// </summary>
	/// <param name="src">The source array to convert</param>
	/// <returns>An IEnumerable that can iterate inverted data</returns>
	public static IEnumerable<int> FlipTriangle(IEnumerable<ushort> src) => FlipTriangle(src.Select(x => (int)x));
	/// <summary>
	/// Inverts the faces of a quad byte triangle
	/// </summary>
	/// <param name="src">The source array to convert</param>
	/// <returns>An IEnumerable that can iterate inverted data</returns>
	public static IEnumerable<int> FlipTriangle(IEnumerable<uint> src) => FlipTriangle(src.Select(x => (int)x));
	/// <summary>
	/// Inverts the faces of a quad byte triangle
	/// </summary>
	/// <param name="src">The source array to convert</param>
	/// <returns>An IEnumerable that can iterate inverted data</returns>
	public static IEnumerable<int> FlipTriangle(IEnumerable<int> src) {
		// Reads three indices at a time and yields them in reverse, which flips each triangle's
		// winding and so its facing. For example 0,1,2 gives 2,1,0.
		var it = src.GetEnumerator();
		while (true) {
			// A partial last triangle of one or two indices is dropped.
			if (!it.MoveNext())
				yield break;

			var i0 = it.Current;
			if (!it.MoveNext())
				yield break;

			var i1 = it.Current;
			if (!it.MoveNext())
				yield break;


			var i2 = it.Current;
			yield return i2;
			yield return i1;
			yield return i0;
		}
	}
}
