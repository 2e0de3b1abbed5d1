/*
 * Builds the garage's social views and the helpers they share. Each view is taken from the scene
 * if it is there; otherwise it is made hidden under the parent. It is then given its badges,
 * scrolling lists, chat boxes and input fields. List rows and chat boxes are prefabs loaded from
 * Resources/Social. Typed input fields copy each change into a dummy Text, and the popup tween
 * used in scene 0 scales to full size after a short delay.
 */
using com.FenteRel.KingOfSteering2;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>The garage's social views (friends, chats, profile, rewards, leaderboards, play with a friend), hidden until opened;
        /// list rows come from the prefabs in Resources/Social.</summary>
        static void Social(GameObject ui)
        {
            var friends = View<FriendView>(ui, "friendView");
            // Makes the hidden badge object and stores it on the field named by badge, then puts a
            // Text under it and stores that on the count field.
            Badge(friends, "messageBadgeObj", "totalMessagesCountText");
            Badge(friends, "friendRequestBadgeObj", "friendRequestCountText");
            // A chained assignment: the tab view goes into the friend view's field and is also
            // kept in list for the next line.
            var list = friends.friendListTabView = View<FriendListTabView>(friends.gameObject, "friendListTabView");
            list.loopableFriendListScrollRect = Rows(list, "FriendListItem");
            var requests = friends.friendRequestTabView = View<FriendRequestTabView>(friends.gameObject, "friendRequestTabView");
            requests.loopableFriendRequestScrollRect = Rows(requests, "FriendRequestItem");
            var search = friends.friendsearchTabView = View<FriendSearchTabView>(friends.gameObject, "friendsearchTabView");
            Set(search.gameObject, "FriendSearchTabView", "friendSearchItem", Row("FriendSearchItem"));
            // dummyText is assigned inside the call, so the view's field and the Text the input
            // mirrors are the same object.
            search.searchInputField = Typed(search.gameObject, "searchInputField", search.dummyText = Text(search.gameObject, "dummyText"));

            var chat = View<FriendChatView>(ui, "friendChatChatView");
            (chat.sendMessageBox, chat.receiveMessageBox) = (Box("SendMessageBox"), Box("ReceiveMessageBox"));
            chat.messageInputField = Typed(chat.gameObject, "messageInputField", chat.dummyText = Text(chat.gameObject, "dummyText"));
            // The ScrollRect's content, the messageParent child, is also the view's messageParent,
            // where messages go.
            chat.messageParent = (chat.scrollRect = Scroll(chat)).content;
            var global = View<GlobalChatView>(ui, "globalChatView");
            (global.sendMessageBox, global.receiveMessageBox) = (Box("SendMessageBox"), Box("ReceiveMessageBox"));
            global.messageParent = (global.scrollRect = Scroll(global)).content;

            var profile = View<PlayerProfileView>(ui, "playerProfileView");
            var reward = profile.rewardView = View<RewardView>(profile.gameObject, "rewardView");
            reward.LoopableScrollRect = Rows(reward, null);
            Badge(profile, "giftBadgeGo", "giftBadgeCountText");
            Badge(reward, "giftBadgeGo", "giftBadgeCountText");
            // Both reward kinds use the one RewardItem prefab.
            reward.LikesRewardPrefab = reward.CoinsRewardPrefab = Row("RewardItem").GetComponent<RewardItem>();
            var stats = View<StatisticsView>(ui, "leaderboardView");
            stats.LoopableScrollRect = Rows(stats, null);
            (stats.likesItemPrefab, stats.durationItemPrefab) = (Row("LikesItem").GetComponent<StatisticsItem>(), Row("DurationItem").GetComponent<StatisticsItem>());

            var play = View<PlayWithFriendView>(ui, "playWithFriendView");
            play.panelTween = play.gameObject.AddComponent<UIMotionTween>();
            play.gameObject.AddComponent<CanvasGroup>();
            Set(play.gameObject, "PlayWithFriendView", "playerListObject", Row("PlayerView"));
            Set(play.gameObject, "PlayWithFriendView", "startGameBtnObj", Child(play.gameObject, "startGameButton").AddComponent<Button>().gameObject);
        }

        /// <summary>Scene 0: the friend popups of AdditiveUIManager scale in and out on their own objects.</summary>
        static void SocialPopups(GameObject kept)
        {
            var chat = kept.GetComponentInChildren<FriendChatPopupView>(true);
            var challenge = kept.GetComponentInChildren<FriendChallengePopupView>(true);
            // One tween both shows and hides each popup.
            chat.inTween = chat.outTween = Tween(chat.gameObject);
            challenge.inTween = challenge.outTween = Tween(challenge.gameObject);
        }

        /// <summary>
        /// A scale tween next to a new CanvasGroup, with animationTime 0.3 and delayTime 0.1,
        /// ending at scale (1, 1, 1).
        /// </summary>
        static UIScaleTween Tween(GameObject go)
        {
            go.AddComponent<CanvasGroup>();
            var tween = go.AddComponent<UIScaleTween>();
            (tween.animationTime, tween.delayTime, tween.toScale) = (0.3f, 0.1f, Vector3.one);
            return tween;
        }

        /// <summary>The view the scene holds under the parent (hidden, named after the field that holds it), made if not there yet.</summary>
        static T View<T>(GameObject parent, string name) where T : Component
        {
            // The search covers the parent itself and inactive children. The name is used only
            // when nothing is found and a view is made.
            if (parent.GetComponentInChildren<T>(true) is T view) return view;
            var go = Child(parent, name);
            go.SetActive(false);
            return go.AddComponent<T>();
        }

        /// <summary>A badge holding its count, hidden until there is something to count.</summary>
        static void Badge(Component view, string badge, string count) => Set(view.gameObject, view.GetType().Name, count, Text(Hidden(view, badge), count));

        /// <summary>
        /// Resources.Load returns null when no prefab has that path.
        /// </summary>
        static GameObject Row(string name) => Resources.Load<GameObject>("Social/" + name);

        static ChatBoxItem Box(string name) => Row(name).GetComponent<ChatBoxItem>();

        /// <summary>
        /// Each list is a List child with a Content child, sized 1080 by 1500.
        /// </summary>
        static LoopScrollRect Rows(Component view, string row)
        {
            var list = Child(view.gameObject, "List").AddComponent<LoopVerticalScrollRect>();
            list.content = (RectTransform)Child(list.gameObject, "Content").transform;
            ((RectTransform)list.transform).sizeDelta = new Vector2(1080, 1500);
            // A null row leaves itemPrefab unset.
            if (row != null) list.itemPrefab = Row(row);
            return list;
        }

        static ScrollRect Scroll(Component view)
        {
            var scroll = Child(view.gameObject, "scrollRect").AddComponent<ScrollRect>();
            scroll.content = (RectTransform)Child(scroll.gameObject, "messageParent").transform;
            return scroll;
        }

        static Text Text(GameObject parent, string name) => Child(parent, name).AddComponent<Text>();

        /// <summary>An input field whose text component shows what is typed.</summary>
        static InputField Typed(GameObject parent, string name, Text shown)
        {
            var field = Child(parent, name).AddComponent<InputField>();
            // The whole text is copied on every change, so the shown Text matches the field.
            field.onValueChanged.AddListener(t => shown.text = t);
            return field;
        }
    }
}
