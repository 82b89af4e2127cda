// Stand-in for UnityScript's runtime library, which is not on these machines: the one helper that the
// converted scripts call.
namespace UnityScript.Lang {
	public static class Extensions {
		public static int get_length (System.Array array) { return array.Length; }
	}
}
