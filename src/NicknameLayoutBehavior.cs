/*
 * Builds one avatar item per configured sprite entry, then fills the name field and, after half a
 * second, pages the snap scroll to the user's avatar. Saving reads the avatar at the current page
 * plus one, stores name and avatar on User, and destroys the layout.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UI.Menu;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class NicknameLayoutBehavior:MonoBehaviour {


	[SerializeField]
	private List<AvatarsSprites> AvatarsSpritesList;

	[SerializeField]
	private GameObject AvatarPrefab;

	[SerializeField]
	private Transform ScrollContent;
	[SerializeField]
	private InputField InputField;

	[SerializeField]
	private ScrollSnap ScrollSnap;


	List<GameAvatar> AvatarsList = new List<GameAvatar>();

	private int CenteredPos {
		get {
			// Skips the first and last five items; a match at index i pages to i - 1, and no match
			// gives page 0.
			for(int i = 5; i < AvatarsList.Count - 5; i++) {

				if(AvatarsList[i].AvatarType == User.UserAvatar)
					return i - 1;
			}

			return 0;
		}
	}

	private void Awake() {
		// Items are parented under ScrollContent, so ShowLayout finds them there by component.
		AvatarsSpritesList.ForEach(item => Instantiate(AvatarPrefab, ScrollContent).GetComponent<GameAvatar>().Init(item.avatar, item.Sprite));
		ShowLayout();
	}

	public void ShowLayout() {

		// Cancels a pending recenter, so reopening the layout leaves only one delayed page change.
		StopAllCoroutines();

		AvatarsList = ScrollContent.GetComponentsInChildren<GameAvatar>().ToList();

		InputField.text = User.UserName;


		StartCoroutine(RecenterCoroutine());
	}

	IEnumerator RecenterCoroutine() {
		yield return new WaitForSeconds(0.5f);

		ScrollSnap.ChangePage(CenteredPos);
	}

	public void CloseLayout() {
		Destroy(gameObject);
	}
	public void OnSaveBtnClick() {

		if(string.IsNullOrEmpty(InputField.text))
			return;


        // The +1 offset mirrors the i - 1 used by CenteredPos, so saving right after recentering
        // picks the user's current avatar again.
        var avatarItem = AvatarsList[ScrollSnap.CurrentPage() + 1];

		Debug.Log("CURRENT AVATART TYPE =" + avatarItem.AvatarType);

        User.UserName = InputField.text;
		User.UserAvatar = avatarItem.AvatarType;


		SocializationManager.UpdatePlayerAvatar((int)User.UserAvatar);

		CloseLayout();
	}

}
