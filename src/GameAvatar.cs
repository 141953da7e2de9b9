/*
 * Holds one avatar choice and shows its sprite. Init sets both the type and the image; Dispose
 * destroys the whole game object. AvatarType is a read-only view of the public field.
 */
using UI.Menu;
using UnityEngine;
using UnityEngine.UI;

public class GameAvatar:MonoBehaviour {

	public enum AVATARS {
		AVATAR_0,
		AVATAR_1,
		AVATAR_2,
		AVATAR_3,
		AVATAR_4,
        AVATAR_5,
        AVATAR_6,
        AVATAR_7,
        AVATAR_8,
        AVATAR_9
    }

	[SerializeField]
	private Image AvatarSprite;

	public AVATARS CurrentAvatarType;

	public AVATARS AvatarType {
		get { return CurrentAvatarType; }
	}

	public void Init(AVATARS avatarType,Sprite spriteToSet) {

		CurrentAvatarType = avatarType;
        AvatarSprite.sprite = spriteToSet;
    }

    public void Dispose() {

		Destroy(gameObject);
    }

}
