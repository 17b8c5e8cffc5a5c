// Stand-in for the native share sheet: it keeps and logs what it is handed.
namespace EasyMobile
{
	public static class MobileNativeShare
	{
		public static UnityEngine.Texture2D lastTexture;
		public static string lastMessage;

		public static void ShareTexture2D(UnityEngine.Texture2D texture, string filename, string message, string subject)
		{
			lastTexture = texture;
			lastMessage = message;
			UnityEngine.Debug.Log("Share sheet: " + texture.width + "x" + texture.height + " picture, \"" + message.Replace(System.Environment.NewLine, " ") + "\"");
		}
	}
}
