/*
 * Fills a horizontal score scroll each time the object is enabled and empties it when disabled.
 * OnEnable resets the content position and asks SocializationManager for the sorted score list;
 * onPlayersLoaded instantiates one item per entry under contentTransform, then RecenterScroll adds
 * a ScrollSnap and, two seconds later, pages toward the player's item, shows an interstitial and
 * destroys the snap again.
 */
using Assets.Scripts.Shared;
using Assets.Scripts.Shared.Socialization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using System.Collections.Generic;
using System.Linq;
using UI.Menu;


public class FriendsScoreScrollCreater : MonoBehaviour
{
    [SerializeField]
    GameObject scoreScrollItem;

    ScrollSnap scrollSnap;

    [SerializeField]
    Transform contentTransform;

    [SerializeField]
    ScrollRect _scrollRect;

    /// <summary>
    /// Items created by onPlayersLoaded, kept so clearScroll can dispose them when the object is
    /// disabled.
    /// </summary>
    List<ScoreScrollItem> _scoreScrollItems;

    void Awake()
    {
        _scoreScrollItems = new List<ScoreScrollItem>();
    }

    void OnEnable()
    {
        contentTransform.localPosition = Vector3.zero;

        SocializationManager.LoadScoreList(onPlayersLoaded);
    }

    void OnDisable()
    {
        clearScroll();
    }

    void onPlayersLoaded(List<PlayerInfoWithScore> playersScore)
    {
        foreach (PlayerInfoWithScore playerScore in playersScore)
        {
            GameObject item = Instantiate(scoreScrollItem);
            // Passing false keeps the prefab's local layout under the content instead of its world
            // position.
            item.transform.SetParent(contentTransform,false);
            ScoreScrollItem scrollItem = item.GetComponent<ScoreScrollItem>();
            scrollItem.Init(playerScore.info);
            scrollItem.SetScore(playerScore.score);
            scrollItem.transform.position = Vector3.zero;
            _scoreScrollItems.Add(scrollItem);
        }
        RecenterScroll();
    }

    void RecenterScroll()
    {
        // Stops a pending recenter from an earlier load so only the newest one runs.
        StopAllCoroutines();
        if (scrollSnap == null)
        {
            scrollSnap = _scrollRect.gameObject.AddComponent<ScrollSnap>();
        }

        scrollSnap.itemsVisibleAtOnce = 3;
        scrollSnap.direction = ScrollSnap.ScrollDirection.Horizontal;

        StartCoroutine(RecenterScrollCoroutine());
    }

    System.Collections.IEnumerator RecenterScrollCoroutine()
    {
        yield return new WaitForSeconds(2f);
        ScoreScrollItem ScoreItem = contentTransform.GetComponentsInChildren<ScoreScrollItem>().ToList().Find(item => item.IsPlayer);
        int totalContentCount = contentTransform.childCount;
        int PosToCentered = ScoreItem != null ? ScoreItem.transform.GetSiblingIndex() : 0;
        // Keeps the target off the last item: with 5 items and the player at index 4,
        // PosToCentered becomes 3 and ChangePage gets 2; no player, or the player at index 0,
        // gives -1.
        if (PosToCentered + 1 >= totalContentCount)
            PosToCentered = totalContentCount - 2;
          scrollSnap.ChangePage(PosToCentered - 1);

        GameController.ShowInterstitial();
          // The snap lives only while a recenter runs; once destroyed, Unity's null check reports
          // the field as null and RecenterScroll adds a new one next time.
          Destroy(scrollSnap,2f);
    }

    void clearScroll()
    {
        if (contentTransform.childCount > 0)
        {
            _scoreScrollItems.ForEach(x => x.Dispose());
        }
        _scoreScrollItems.Clear();
        if (scrollSnap != null)
        {
            Destroy(scrollSnap);
        }
    }
}
