// Host example: the Menu scene's social part as the scene holds it — friends (list, requests, search), chat, top
// players, friendly-match request windows and the opponent search.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// This reads ui.MainMenu, so the account part that sets it must be built first.
	/// </summary>
	static partial void MenuSocial(UIController ui)
	{
		var t = ui.transform;
		var menu = ui.MainMenu.transform;
		var friends = Window(ui, "friends", t, 10);
		var f = friends.transform;
		// The friends button also loads the friend list when it opens the window.
		Opener("friendsButton", menu, 10, ui, friends).onClick.AddPersistentListener(ui, "GetFriendList");
		Kit.LocButton("friendsTab", f, 10, ui, "GetFriendList");
		Kit.LocButton("requestsTab", f, 101, ui, "GetRequestList");
		ui.friendsCountText = Kit.Text("friendsCountText", f);
		ui.requestsCountText = Kit.Text("requestsCountText", f);
		var search = Kit.Input("searchField", f);
		// SearchPlayers gets the search field on click. SearchFriends gets the filter field on
		// every change.
		Kit.LocButton("searchButton", f, 102, ui, "SearchPlayers", search);
		var filter = Kit.Input("filterField", f);
		filter.onValueChanged.AddPersistentListener(ui, "SearchFriends", filter);
		ui.noFriends = Kit.Text("noFriends", f);
		ui.friendsField = Kit.Obj("friendsField", f).transform;
		Closer("friendsCloseButton", friends);
		// Three Friend prefabs are built, one for each list. Each gets its own buttons before Wire
		// fills the rest.
		var friend = Person("friend");
		friend.friendlyMatch = Kit.Add<Button>("friendlyMatchButton", friend.transform);
		Kit.Loc("label", friend.friendlyMatch.transform, 6);
		friend.deleteFriend = Kit.Add<Button>("deleteFriendButton", friend.transform);
		Kit.Loc("label", friend.deleteFriend.transform, 115);
		ui.friendPrefab = Kit.Wire(friend).gameObject;
		var request = Person("request");
		// The request prefab carries Request next to its Friend component. The accept and reject
		// buttons go to Request.
		var r = request.gameObject.AddComponent<Request>();
		r.accept = Kit.Add<Button>("acceptButton", request.transform);
		Kit.Loc("label", r.accept.transform, 104);
		r.reject = Kit.Add<Button>("rejectButton", request.transform);
		Kit.Loc("label", r.reject.transform, 105);
		ui.requestPrefab = Kit.Wire(request).gameObject;
		var found = Person("searchResult");
		found.add = Kit.Add<Button>("addFriendButton", found.transform);
		Kit.Loc("label", found.add.transform, 116);
		ui.searchResultPrefab = Kit.Wire(found).gameObject;

		var chat = ui.chatWindow = Kit.Obj("chatWindow", t);
		// The chat button has three listeners, run in order: it opens the window, then calls
		// OpenChat, then UpdateChat. The close button calls OpenChat too.
		var chatButton = Kit.LocButton("chatButton", menu, 11, chat, "SetActive", true);
		chatButton.onClick.AddPersistentListener(ui, "OpenChat");
		chatButton.onClick.AddPersistentListener(ui, "UpdateChat");
		Kit.Loc("title", chat.transform, 11);
		ui.chat = Kit.Obj("chat", chat.transform).transform;
		ui.chatInput = Kit.Input("chatInput", chat.transform);
		Kit.LocButton("sendButton", chat.transform, 23, ui, "SendMessage");
		Closer("chatCloseButton", chat).onClick.AddPersistentListener(ui, "OpenChat");
		var message = Kit.Prefab("message", typeof(ChatMessage)).GetComponent<ChatMessage>();
		// infoButton is set before Wire, so Wire leaves it in place. It holds the add-friend
		// button.
		message.infoButton = Kit.Obj("infoButton", message.transform);
		message.addFriend = Kit.Add<Button>("chatAddFriendButton", message.infoButton.transform);
		Kit.Loc("label", message.addFriend.transform, 116);
		ui.message = Kit.Wire(message).gameObject;

		var top = Window(ui, "topWindow", t, 12);
		Opener("topButton", menu, 12, ui, top).onClick.AddPersistentListener(ui, "GetTop");
		ui.top = Kit.Obj("top", top.transform).transform;
		Closer("topCloseButton", top);
		ui.topPlacePrefab = Kit.Wire(Kit.Prefab("topPlace", typeof(PlayerTop)).GetComponent<PlayerTop>()).gameObject;

		// sendingRequest and incomeRequest must already exist on ui, together with their text
		// children, which are used and hidden here.
		var sending = ui.sendingRequest;
		sending.answerWaitText.gameObject.AddComponent<LocObject>().id = 106;
		Kit.LocButton("cancelRequestButton", sending.transform, 19, ui, "CancelFriendlyRequest");
		var income = ui.incomeRequest.gameObject;
		Kit.Hide(sending.requestText.gameObject, ui.incomeRequest.answerWaitText.gameObject, ui.incomeRequest.requestRejectedText.gameObject);
		// Accept and reject each call the UIController first, then deactivate the incoming request
		// window.
		Kit.LocButton("acceptRequestButton", income.transform, 104, ui, "AcceptFriendlyRequest").onClick.AddPersistentListener(income, "SetActive", false);
		Kit.LocButton("rejectRequestButton", income.transform, 105, ui, "RejectFriendlyRequest").onClick.AddPersistentListener(income, "SetActive", false);

		// Network must sit on the same object as the UIController. It starts the match search and
		// cancels it.
		var network = ui.GetComponent<Network>();
		Kit.LocButton("playButton", menu, 6, network, "StartClient");
		Kit.Loc("text", network.waitScreen.transform, 18);
		Kit.LocButton("cancelSearchButton", network.waitScreen.transform, 19, network, "Disconnect");
	}

	static Friend Person(string name)
	{
		var p = Kit.Prefab(name, typeof(Friend)).GetComponent<Friend>();
		// The status icons are ordered: offline at index 0, online at index 1.
		p.statusIcons = new List<Sprite> { Sp("offline"), Sp("online") };
		return p;
	}
}
