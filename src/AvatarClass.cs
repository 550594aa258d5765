using System;
using UnityEngine;

/// <summary>
/// Player avatars travel as Base64 PNG text; defultAvatarString is the blank placeholder avatar.
/// </summary>
public static class AvatarClass
{
	public const string defultAvatarString = "iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAYAAABytg0kAAAADklEQVR4nGP4DwUMMAYAj4IP8TylVlEAAAAASUVORK5CYII=";

	public static Texture2D Base64ToTexture2D(string encoded)
	{
		var texture = new Texture2D(2, 2);
		texture.LoadImage(Convert.FromBase64String(string.IsNullOrEmpty(encoded) ? defultAvatarString : encoded));
		return texture;
	}
}
