/*
 * Lets the user pick a gallery image on Android and shows a square crop of it as the profile
 * sprite. GetImage subscribes the handler before requesting, and the handler unsubscribes after
 * each result.
 */
using UnityEngine;
using UnityEngine.UI;

public class EditAvatar : MonoBehaviour {



	public Image imgProfilePic;

	public void GetImage()
	{
		SA_Singleton<AndroidCamera>.Instance.OnImagePicked += OnImagePicked;
		SA_Singleton<AndroidCamera>.Instance.GetImageFromGallery();
	}

	void OnImagePicked(AndroidImagePickResult result) {
		Debug.Log ("OnImagePicked");
		if(result.IsSucceeded) {
			// The crop side is the shorter image side, so an 800x600 image gives a 600x600 sprite
			// starting at texture origin (0,0).
			float length = result.Image.width > result.Image.height ? result.Image.height : result.Image.width;

			imgProfilePic.sprite = Sprite.Create (result.Image, new Rect (0f, 0f, length, length), new Vector2 (0.5f, 0.5f));
		} else {
			AN_PoupsProxy.showMessage("Image Pick Rsult", "Failed");
		}

		SA_Singleton<AndroidCamera>.Instance.OnImagePicked -= OnImagePicked;
	}
}
