/*
 * Builds the whole game scene in code and starts it. Build resets the engine, creates the
 * GameManager with its audio children and then a UI root holding the messenger, dialog, init-talk,
 * purchase and splash objects, and each Build helper makes and wires one screen area. Wiring goes
 * through the SceneKit helpers: Set stores a value under a named field, Get reads one back,
 * Button, Label and Obj create named children, and a trailing false makes an object start
 * inactive. Later steps read fields that earlier steps or Fill supplied, so the call order matters
 * both in Build and inside each helper. Object names double as lookup keys, since Player finds
 * objects by path and several handlers sit on buttons named only by an index.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The game's scene, built in code as a Unity scene file would hold it: every object the scripts
/// reference, their inspector values, and the active state each starts in. Build() hands it to
/// the engine stand-in's loop.
/// </summary>
public static class Scene
{
    /// <summary>
    /// The five character names, in index order. Friend column c, room column c and every
    /// per-character array built from this list share that index.
    /// </summary>
    static readonly string[] names = { "小雪", "阿健", "美香", "大辉", "百合" };

    /// <summary>
    /// Returns the GameManager, but Program.Main discards the result. After Build, Player reaches
    /// the scene only by searching live objects.
    /// </summary>
    public static GameManager Build()
    {
        Engine.Reset();

        // The GameManager comes first, so that it is awake before the scripts that use it.
        var gmObj = new GameObject("GameManager") { tag = "GameController" };
        // BGM and SE are children of the GameManager object. Each gets Fill before it is stored on
        // the manager.
        var gm = gmObj.AddComponent<GameManager>();
        var bgm = Add<BGMManager>("BGM", gmObj.transform);
        var se = Add<SEManager>("SE", gmObj.transform);
        Fill(bgm);
        Fill(se);

        // Messanger, Dialog, InitTalk and Purchase sit directly under this root. InitTalk starts
        // inactive and the others start active.
        var ui = Obj("UI", null).transform;
        var messanger = Add<Messanger>("Messanger", ui);
        var dialog = Add<DialogManager>("Dialog", ui);
        var init = Add<MessangerInit>("InitTalk", ui, false);
        var purchase = Add<PurcharseManager>("Purchase", ui);
        BuildSplash(ui);

        // These are plain values for the manager. Its timer, frame and movie button fields are set
        // later by BuildMessanger, because those objects live in the messenger's header.
        Set(gm, "adFlag", true);
        Set(gm, "showAdTime", 30f);
        Set(gm, "dialog", dialog);
        Set(gm, "bgm", bgm);
        Set(gm, "se", se);
        Set(gm, "messanger", messanger);
        Set(gm, "messangerInit", init);
        Set(gm, "tapPartcle", Add<ParticleSystem>("TapParticle", gmObj.transform));
        Set(gm, "timeColor", new Color(1f, 0.3f, 0.3f));
        // Six names: the five characters plus one appended at the end. Index 5 therefore exists
        // here but not in names.
        Set(gm, "charaNames", names.Concat(new[] { "神" }).ToArray());
        // Two parallel five-entry arrays, one entry per character index.
        Set(gm, "keysyo_men", new[] { "君", "哥", "先生", "同学", "君" });
        Set(gm, "keysyo_woman", new[] { "酱", "姐", "小姐", "同学", "酱" });
        // One flag per character. The four non-consumable flags match the four goods buttons that
        // BuildShop creates.
        Set(gm, "charaWaitsFlag", new bool[5]);
        Set(gm, "nonConsumeItem", new bool[4]);
        Set(gm, "fixTime", 30);
        Set(gm, "fixTimePower", 10);
        // One unlock value per character, 0 for the first and rising by 300 to 1200 for the fifth.
        // The two fix arrays hold 0.5 and 0.6 for every character; the balance gauge in BuildTalk
        // also starts at 0.5.
        Set(gm, "anLockValue", new[] { 0, 300, 600, 900, 1200 });
        Set(gm, "charaBalancesFix", new[] { 0.5f, 0.5f, 0.5f, 0.5f, 0.5f });
        Set(gm, "charaMentalsFix", new[] { 0.6f, 0.6f, 0.6f, 0.6f, 0.6f });
        // Profile and share texts are built from names in the same order, so entry i belongs to
        // names[i].
        Set(gm, "charaProf", names.Select((n, i) => n + "\n你的老朋友。\n最近好像在烦恼什么。").ToArray());
        Set(gm, "share_prof", names.Select(n => "我和" + n + "成了朋友。").ToArray());
        Set(gm, "share_nyuusin", names.Select(n => n + "入教了。").ToArray());
        Set(gm, "share_kaisin", names.Select(n => n + "悔改了。").ToArray());
        // Six URL entries per platform, indexed 0 to 5. The promo row built in BuildTalk passes
        // its app number to OpenAPPURL.
        Set(gm, "appURL_Android", Enumerable.Range(0, 6).Select(i => "https://apps.example/android/app" + i).ToArray());
        Set(gm, "appURL_iOS", Enumerable.Range(0, 6).Select(i => "https://apps.example/ios/app" + i).ToArray());

        // The order matters. BuildMessanger builds the keyboard and runs Fill on the messenger.
        // BuildInitTalk then reads the messenger's blackBack, which only that Fill provides.
        // BuildShop reads tabObjs set by BuildMessanger. Fill(purchase) runs after BuildShop has
        // bound purchase handlers to shop buttons.
        BuildMessanger(gm, messanger, init, dialog);
        BuildInitTalk(gm, messanger, init);
        BuildDialog(gm, messanger, init, dialog);
        BuildShop(messanger, purchase);
        Fill(purchase);

        // Load and the first Step run last, after every field and handler is in place.
        Engine.Load();
        Engine.Step();
        return gm;
    }

    static void BuildSplash(Transform ui)
    {
        // Splash carries its own UIWidget at alpha 0. Player.Hidden walks up the parents, so
        // screen output skips the logo and every label under Splash while that alpha stays at 0.
        var splash = Add<Splash>("Splash", ui);
        var widget = splash.gameObject.AddComponent<UIWidget>();
        widget.alpha = 0f;
        Set(splash, "splash", widget);
        Label("logo", splash.transform, "你相信神吗？");
        // The logo field is found by path with SceneKit.Find rather than taken from Label's
        // result. It therefore depends on the Splash and logo names given just above.
        Set(splash, "logo", Find("Splash/logo"));
        var confirm = Obj("confirm", splash.transform, false);
        Label("attention", confirm.transform, "本故事纯属虚构。");
        Set(splash, "confirm", confirm);
        // The start button starts disabled inside the inactive confirm object. Player.Press and
        // Player.Tap both refuse it until it is enabled and confirm becomes active.
        var start = Button("startBtn", confirm.transform, splash.OnConfirmSplash);
        start.isEnabled = false;
        Set(splash, "startBtn", start);
    }

    /// <summary>
    /// Wires the messenger: five-slot per-room arrays, the header with the manager's timer objects,
    /// the tab bar, four tab pages and the keyboard, then Fill and a few starting states.
    /// </summary>
    static void BuildMessanger(GameManager gm, Messanger m, MessangerInit init, DialogManager dialog)
    {
        Transform root = m.transform;
        Set(m, "titleSt", new[] { "title_friend", "title_talk", "title_shop", "title_mypage" });
        Set(m, "roomNameSt", names.Select((n, i) => "room_name" + i).ToArray());
        // Every per-room array has five slots, one for each character's room, in the same index
        // order as names.
        Set(m, "progressType", new int[5]);
        Set(m, "nowID", new int[5]);
        Set(m, "maxNum", new int[5]);
        Set(m, "waitTime", new int[5]);
        Set(m, "selectNum", new int[5]);
        Set(m, "nowMessageData", new MessageData[5]);
        Set(m, "messageDatas", new MessageDatas[5]);
        Set(m, "endingDatas", new MessageDatas[5]);
        Set(m, "leftColor", new Color(1f, 0.8f, 0.3f));
        Set(m, "rightColor", new Color(0.3f, 0.6f, 1f));

        // Background and header.
        var back = Add<BackManager>("Background", root);
        // Six backgrounds named back0 to back5 plus a separate default texture, each 4 by 4.
        Set(back, "textures", Enumerable.Range(0, 6).Select(i => new Texture2D(4, 4) { name = "back" + i }).ToArray());
        Set(back, "other", new Texture2D(4, 4) { name = "back_default" });
        Fill(back);
        Set(m, "background", back);
        var header = Obj("Header", root).transform;
        Set(m, "titleSP", Add<UISprite>("title", header));
        Set(m, "myPointLB", Label("myPoint", header));
        var top = Obj("topButtons", header);
        Set(m, "topButtons", top);
        Set(m, "howtoBtn", Button("howto", top.transform, m.ShowHowto).gameObject);
        // The chat back button and the name-change back button both start inactive.
        Set(m, "cBackBtn", Button("chatBack", header, m.HideChat, false).gameObject);
        Set(m, "mBackBtn", Button("nameChangeBack", header, m.HideNameChange, false).gameObject);
        var timer = Obj("timerFrame", top.transform);
        // The timer frame and its labels live in the messenger's header but are fields of
        // GameManager, not of Messanger.
        Set(gm, "timerFrame", timer);
        Set(gm, "timeItemLB", Label("timeItem", timer.transform));
        Set(gm, "timeItemMaxLB", Label("timeItemMax", timer.transform));
        Set(gm, "timeItemWaitLB", Label("timeItemWait", timer.transform));
        Set(gm, "timeItemLine", Add<UISprite>("timeItemLine", timer.transform));
        // The movie-cure button and its message both start hidden. The button uses the trailing
        // false, and the message label is created active and then switched off.
        Set(gm, "movieBtn", Button("movieCure", timer.transform, dialog.ShowMovieCureConfirm, false).gameObject);
        Set(gm, "movieBtnMessage", Label("movieCureMessage", timer.transform, "看动画回复沙漏").gameObject);
        Get<GameObject>(gm, "movieBtnMessage").SetActive(false);
        // The infinity frame starts inactive beside the normal timer frame.
        var infinity = Obj("timerFrameInfinity", top.transform, false);
        Label("infinity", infinity.transform, "∞");
        Set(gm, "timerFrameInfinity", infinity);

        // Tabs and their bottom bar.
        var bottom = Obj("bottomFrame", root);
        Set(m, "bottomFrame", bottom);
        // Tab buttons and tab pages share one index order: 0 friend, 1 talk, 2 shop, 3 my page.
        // BuildShop relies on index 2 and BuildMyPage receives index 3. All four pages start
        // inactive.
        Set(m, "tabBtns", new[] {
            Button("friendTab", bottom.transform, m.OnFriend), Button("talkTab", bottom.transform, m.OnTalk),
            Button("shopTab", bottom.transform, m.OnShop), Button("myPageTab", bottom.transform, m.OnMyPage) });
        var tabs = new[] { Obj("Friends", root, false), Obj("Talk", root, false), Obj("Shop", root, false), Obj("MyPage", root, false) };
        Set(m, "tabObjs", tabs);

        BuildFriends(gm, m, tabs[0].transform);
        BuildTalk(gm, m, tabs[1].transform, bottom.transform);
        BuildMyPage(m, dialog, gm, tabs[3].transform);
        BuildKeyboard(gm, m, init, root);
        // Fill runs only after every child builder has set its fields. effectSP, blackBack and
        // discriptParam get no Set call in Build, so the lines below rely on Fill having supplied
        // them.
        Fill(m);
        // waitButtons is created by BuildKeyboard, so this line must stay after that call. The
        // same object also serves as the manager's chat timer frame.
        Set(gm, "timerFrameChat", Get<GameObject>(m, "waitButtons"));
        Get<GameObject>(m, "effectSP").SetActive(false);
        Get<UISprite>(m, "blackBack").gameObject.SetActive(false);
        Get<GameObject>(m, "discriptParam").SetActive(false);
        // Alpha 0 leaves these objects active, but Player.Screen treats them and everything under
        // them as hidden. For example, the six value labels inside stateLBFrame are skipped while
        // its alpha is 0.
        Get<UIWidget>(m, "balanceFrame").alpha = 0f;
        Get<UIWidget>(m, "stateLBFrame").alpha = 0f;
        Get<UILabel>(m, "addPtLB").alpha = 0f;
    }

    /// <summary>
    /// Builds the friend page: a scroll view holding a table with five character columns, a clear
    /// marker and an ad row, plus the count label and ending image button.
    /// </summary>
    static void BuildFriends(GameManager gm, Messanger m, Transform tab)
    {
        var friend = tab.gameObject.AddComponent<Friend>();
        Set(m, "friend", friend);
        var view = Add<UIScrollView>("FriendScroll", tab);
        view.gameObject.AddComponent<UIPanel>();
        var adjust = Add<AdjustCollider>("FriendCollider", tab);
        Set(adjust, "myView", view);
        Set(adjust, "myWidget", adjust.gameObject.AddComponent<UIWidget>());
        var table = Add<UITable>("friendTable", view.transform);
        Set(friend, "friendTable", table);
        Set(friend, "friendCountLB", Label("friendCount", tab));
        // The clear marker is named 0 and starts inactive.
        Set(friend, "clearSP", Obj("0", table.transform, false));
        Button("endingImage", tab, friend.showEndingImage);
        var columns = new FriendListColumn[5];
        for (int c = 0; c < 5; c++)
        {
            // Each column is a child of an object named 10 plus c under the table. For c = 2 the
            // chain is friendTable/12/2, and the profile button inside it is also named 2.
            var column = Add<FriendListColumn>(c.ToString(), Obj((10 + c).ToString(), table.transform).transform);
            // Because buttons are named by index, a Player tap with arg 2 and the profile handler
            // as target picks this column's button. The release button, also named 2, calls a
            // different handler, so it does not match.
            Button(c.ToString(), column.transform, gm.SelectProfileDialog);
            Label("name", column.transform, names[c]);
            var endBtns = Obj("endBtns", column.transform, false);
            var endings = new GameObject[4];
            var badges = new GameObject[4];
            // Each column gets four ending buttons named 0 to 3. Each holds an inactive icon named
            // ending_icon0 to ending_icon3 and an inactive new badge.
            for (int e = 0; e < 4; e++)
            {
                var button = Button(e.ToString(), endBtns.transform, gm.ShowEnding);
                endings[e] = Add<UISprite>("ending", button.transform, false).gameObject;
                endings[e].GetComponent<UISprite>().spriteName = "ending_icon" + e;
                badges[e] = Add<UISprite>("new", button.transform, false).gameObject;
                badges[e].GetComponent<UISprite>().spriteName = "new";
            }
            // releaseBtns starts active while endBtns starts inactive, so a column first shows its
            // release button.
            var release = Obj("releaseBtns", column.transform);
            Button(c.ToString(), release.transform, gm.OnReleaseProfDialog);
            Set(column, "endBtns", endBtns);
            Set(column, "releaseBtns", release);
            Set(column, "endings", endings);
            Set(column, "newBadge", badges);
            // Both count labels live under endBtns, so they are only visible when that object is
            // active.
            Set(column, "incomingLB", Label("incoming", endBtns.transform));
            Set(column, "conversinLB", Label("conversion", endBtns.transform));
            columns[c] = column;
        }
        Set(friend, "columns", columns);
        // The ad row is named 100, after the columns named 10 to 14.
        var pr = Obj("100", table.transform);
        var ad = pr.AddComponent<NativeAdObject>();
        Set(ad, "and_spotId", "000000");
        Set(ad, "and_apiKey", "stand-in-key");
        Fill(ad);
        Set(friend, "prColumn", pr);
    }

    /// <summary>
    /// Builds the talk page: the room list with five rooms, a hidden extra room, an ad row and a
    /// promo row, then the chat view with its gauges and status labels.
    /// </summary>
    static void BuildTalk(GameManager gm, Messanger m, Transform tab, Transform bottom)
    {
        // The room list.
        var list = Obj("RoomList", tab);
        var room = list.AddComponent<Room>();
        Set(m, "room", room);
        Set(m, "roomListObj", list);
        Set(m, "roomTableTrans", list.transform);
        var table = Add<UITable>("roomTable", list.transform);
        Set(room, "roomTable", table);
        Set(room, "roomCountLB", Label("roomCount", list.transform));
        Set(room, "tabBadge", Add<UISprite>("tabBadge", bottom));
        // The tab badge sits on the bottom bar rather than the talk page. It starts at alpha 0,
        // which also hides its count label in Player.Screen.
        Get<UISprite>(room, "tabBadge").alpha = 0f;
        Set(room, "tabBadgeLB", Label("tabBadgeCount", Get<UISprite>(room, "tabBadge").transform));
        var columns = new RoomListColumn[5];
        for (int i = 0; i < 5; i++)
        {
            // Room columns are named 0 to 4, with buttons of the same name bound to ShowChat.
            // RoomColumn leaves each of those buttons disabled.
            columns[i] = RoomColumn(i.ToString(), table.transform, i.ToString(), m.ShowChat);
            Label("name", columns[i].transform, names[i]);
        }
        Set(room, "columns", columns);
        // The extra column is named -1000 and has a button named god. This line enables that
        // button, overriding RoomColumn, but the column itself starts inactive, so the button
        // cannot be pressed until the column is shown.
        var god = RoomColumn("-1000", table.transform, "god", room.ShowGodChat);
        Get<UIButton>(god, "roomButton").isEnabled = true;
        god.gameObject.SetActive(false);
        Set(room, "godColumn", god);
        Set(room, "movieBtn", Add<UISprite>("godMovie", god.transform, false).gameObject);
        var pr = Obj("100", table.transform);
        Label("PR", pr.transform, "PR");
        Set(room, "prColumn", pr);
        var promo = Obj("101", table.transform);
        var app = promo.AddComponent<TelvovoApp>();
        Set(app, "appName", Enumerable.Range(0, 5).Select(i => "推荐应用" + i).ToArray());
        Set(app, "appDiscript", Enumerable.Range(0, 5).Select(i => "推荐应用" + i + "的介绍。").ToArray());
        Fill(app);
        // The lambda reads app.appNum when the button is clicked, not when it is built. The URL
        // index is whatever TelvovoApp holds at that moment.
        EventDelegate.Add(promo.AddComponent<UIButton>().onClick, () => gm.OpenAPPURL(app.appNum));
        Set(room, "seecapp", app);
        Set(room, "telvovoColumn", promo);

        // The chat: its view slides in from the right.
        var chat = Obj("Chat", tab, false);
        Set(m, "chat", chat);
        var view = Obj("ChatView", chat.transform);
        // The chat view starts 640 units to the right, the same as the width in the chat's
        // defRect.
        view.transform.localPosition = new Vector3(640f, 0f);
        Set(m, "chatTableTrans", view.transform);
        Set(m, "chatManager", Chat("chatManager", view.transform, 5));
        var clear = Add<GameClear>("gameClear", chat.transform, false);
        Fill(clear);
        Set(m, "gameClear", clear);
        var over = Obj("gameOver", chat.transform, false);
        Label("gameOverText", over.transform, "GAME OVER");
        Set(m, "gameOver", over);
        var frame = Add<UIWidget>("balanceFrame", chat.transform);
        frame.transform.localPosition = new Vector3(240f, -80f);
        Set(m, "balanceFrame", frame);
        foreach (string field in new[] { "balanceSP", "mentalSP" }) Set(m, field, Add<UISprite>(field, frame.transform));
        // Balance starts half full, matching the 0.5 balance values given to GameManager; mental
        // starts empty.
        Get<UISprite>(m, "balanceSP").fillAmount = 0.5f;
        Get<UISprite>(m, "mentalSP").fillAmount = 0f;
        Set(m, "stateLBFrame", Add<UIWidget>("stateLBFrame", frame.transform));
        // Six state labels sit under stateLBFrame, each stored on the messenger under its own
        // name.
        foreach (string field in new[] { "left", "right", "under", "lValue", "rValue", "mValue" })
        {
            Set(m, field, Label(field, Get<UIWidget>(m, "stateLBFrame").transform));
        }
        Set(m, "showStateBtn", Button("showState", chat.transform, m.ShowStatus));
        Button("profile", chat.transform, m.OnProfile);
        Button("chatHelp", chat.transform, m.ShowHint);
        // Both mark arrays get three empty slots here; nothing is placed in them.
        Set(m, "goodMarks", new UISprite[3]);
        Set(m, "mentalMarks", new UISprite[3]);
    }

    /// <summary>
    /// Makes one room row: a disabled button, a badge at alpha 0 with its count label, and a text
    /// label, all stored on the column. Player.Press on a disabled row prints that it can't be
    /// pressed now rather than throwing.
    /// </summary>
    static RoomListColumn RoomColumn(string name, Transform table, string buttonName, EventDelegate.Callback onClick)
    {
        var column = Add<RoomListColumn>(name, table);
        var button = Button(buttonName, column.transform, onClick);
        button.isEnabled = false;
        Set(column, "roomButton", button);
        var badge = Add<UISprite>("badge", column.transform);
        badge.alpha = 0f;
        Set(column, "roomBadge", badge);
        Set(column, "roomBadgeLB", Label("badgeCount", badge.transform));
        Set(column, "roomTextLB", Label("text", column.transform));
        return column;
    }

    /// <summary>A chat view: a scroll view with one table per room and the inactive bubble
    /// templates that ChatManager clones.</summary>
    static ChatManager Chat(string name, Transform parent, int rooms)
    {
        // Builds a chat view and returns its ChatManager.
        var chat = Add<ChatManager>(name, parent);
        var scroll = Add<UIScrollView>("Scroll", chat.transform);
        scroll.gameObject.AddComponent<UIPanel>();
        Set(chat, "scrollView", scroll);
        Set(chat, "scrollCollider", Add<UIWidget>("collider", chat.transform));
        // One inactive table per room, named room0 upward. The messenger's chat gets five tables
        // and the init chat gets one.
        Set(chat, "tables", Enumerable.Range(0, rooms).Select(i => Add<UITable>("room" + i, scroll.transform, false)).ToArray());
        // defRect spans 640 by 900 from the origin.
        Set(chat, "defRect", new Vector4(0f, 0f, 640f, 900f));
        // Both message arrays are sized to the room count, one slot per room.
        Set(chat, "myMessage", new Message[rooms]);
        Set(chat, "friMessage", new Message[rooms]);
        Set(chat, "defMessageM", Bubble("MessageM", chat.transform));
        Set(chat, "defMessageF", Bubble("MessageF", chat.transform));
        Set(chat, "defMessageI", Bubble("MessageI", chat.transform));
        Set(chat, "defNotifyMessageF", Bubble("NotifyF", chat.transform));
        Set(chat, "defNotifyMessageI", Bubble("NotifyI", chat.transform));
        return chat;
    }

    static Message Bubble(string name, Transform parent)
    {
        // Templates start inactive and 120 units high. pencil, read and sp are only read after
        // Fill, so Fill must supply them. sp gets an empty sprite name, which Player.Screen
        // renders as [] and skips.
        var message = Add<Message>(name, parent, false);
        message.gameObject.AddComponent<UIWidget>().height = 120;
        Fill(message);
        Get<UISprite>(message, "pencil").gameObject.SetActive(false);
        Get<GameObject>(message, "read").SetActive(false);
        Get<UISprite>(message, "sp").spriteName = "";
        return message;
    }

    /// <summary>
    /// The keyboard is shared: the messenger and the init talk hold the same transform, open mark
    /// and point frame. A change made through either one shows for the other.
    /// </summary>
    static void BuildKeyboard(GameManager gm, Messanger m, MessangerInit init, Transform root)
    {
        var keyboard = Obj("Keyboard", root, false).transform;
        Set(m, "keyBoard", keyboard);
        Set(init, "keyBoard", keyboard);
        // Both open buttons call the same ShowChoices handler.
        var open = Button("openBtn", keyboard, m.ShowChoices);
        var open2 = Button("openBtn2", keyboard, m.ShowChoices);
        Set(init, "openBtn", open);
        Set(init, "openBtn2", open2);
        var mark = Add<UISprite>("openMark", open.transform);
        mark.spriteName = "icon_reply";
        Set(m, "openMark", mark);
        Set(init, "openMark", mark);
        Set(init, "pointFrame", Obj("pointFrame", keyboard));
        Set(m, "chatPtLB", Label("chatPoint", Get<GameObject>(init, "pointFrame").transform));
        // The +10pt label is created visible here, but BuildMessanger later sets its alpha to 0.
        Set(m, "addPtLB", Label("addPoint", Get<GameObject>(init, "pointFrame").transform, "+10pt"));

        // waitMode and waitButtons both start inactive. waitButtons also becomes the manager's
        // chat timer frame.
        Set(m, "waitMode", Obj("waitMode", keyboard, false));
        var waits = Obj("waitButtons", keyboard, false);
        Set(m, "waitButtons", waits);
        Set(m, "waitLB", Label("wait", waits.transform));
        Set(m, "waitSP", Add<UISprite>("waitGauge", waits.transform));
        var timeButton = Button("timeItemButton", waits.transform, m.OnShortTime);
        // Only the time item button gets a LongTap component.
        timeButton.gameObject.AddComponent<LongTap>();
        Set(m, "timeItemLB", Label("timeItem", timeButton.transform));
        Set(m, "timeItemWaitLB", Label("timeItemWait", waits.transform));
        var cure = Button("cureButton", waits.transform, gm.useTimeItemCure);
        Set(m, "cureItemLB", Label("cureItem", cure.transform));
        var buttons = Obj("choiceButons", keyboard);
        Set(m, "choiceButons", buttons);
        var choices = Obj("choiceMode", buttons.transform);
        Set(m, "choiceMode", choices);
        var grid = Add<UIGrid>("grid", choices.transform);
        Set(m, "choiceBtnGrid", grid);
        // Three choice buttons named 0 to 2 sit under the grid, all bound to OnChoice. choiceLBs
        // holds their labels in the same order.
        Set(m, "choiceLBs", Enumerable.Range(0, 3).Select(i => Label("label", Button(i.ToString(), grid.transform, m.OnChoice).transform)).ToArray());
        // continueMovie is the first grid child, the choice button named 0. It is the same object
        // as the first choice, not a separate button.
        Set(m, "continueMovie", grid.transform.GetChild(0).GetComponent<UIButton>());
        var hint = Button("hint", keyboard, m.OnHint, false);
        Set(m, "cHintBtn", hint.gameObject);
        Set(m, "cHintCountLB", Label("hintCount", hint.transform));
        Set(m, "skipBtn", Button("skip", keyboard, m.SkipWriting, false).gameObject);
        Set(m, "movieBtn", Button("redoMovie", keyboard, m.RedoMovie, false).gameObject);

        var initChoices = Obj("initChoiceMode", buttons.transform, false);
        Set(init, "choiceMode", initChoices);
        // Five init choice buttons are named 0 to 4. The first three start active and buttons 3
        // and 4 start inactive.
        var initButtons = Enumerable.Range(0, 5).Select(i => Button(i.ToString(), initChoices.transform, init.OnChoice, i < 3).gameObject).ToArray();
        Set(init, "choiceBtns", initButtons);
        Set(init, "choiceLBs", initButtons.Select(b => Label("label", b.transform)).ToArray());
        Set(init, "arrow", Add<UISprite>("arrow", keyboard, false).gameObject);
        Set(init, "selectBtn", Obj("selectBtn", keyboard));
    }

    static void BuildInitTalk(GameManager gm, Messanger m, MessangerInit init)
    {
        // The init talk gets its own one-room chat. blackBack comes from the messenger, which has
        // it only after Fill(m).
        Set(init, "cManager", Chat("initChat", init.transform, 1));
        Set(init, "blackBack", Get<UISprite>(m, "blackBack"));
        Set(init, "itemMessageDatas", Data("Message/item"));
        Set(init, "itemMessageDatas_short", Data("Message/item_short"));
        Button("close", init.transform, init.EndItemMessanger);
    }

    /// <summary>
    /// Loads a text resource and parses it as MessageDatas. If the resource is missing,
    /// Resources.Load returns null and reading text throws NullReferenceException, which stops
    /// Build.
    /// </summary>
    static MessageDatas Data(string path)
    {
        return JsonUtility.FromJson<MessageDatas>(((TextAsset)Resources.Load(path)).text);
    }

    static void BuildMyPage(Messanger m, DialogManager dialog, GameManager gm, Transform tab)
    {
        var page = tab.gameObject.AddComponent<MyPage>();
        // Builds the my-page settings, three app banners, the link buttons and an inactive
        // name-change page with two inputs.
        Set(page, "max", 6);
        var setting = Obj("Setting", tab).transform;
        Set(m, "SettingTrans", setting);
        Set(m, "myName_setting", Label("myName", setting));
        Button("nameChange", setting, m.ShowNameChange);
        Set(page, "lizeSP", Add<UISprite>("push", setting));
        Set(page, "soundSP", Add<UISprite>("sound", setting));
        // The push and sound sprites get a UIButton added after they are created, so their
        // handlers sit on the sprite objects themselves.
        EventDelegate.Add(Get<UISprite>(page, "lizeSP").gameObject.AddComponent<UIButton>().onClick, page.OnPush);
        EventDelegate.Add(Get<UISprite>(page, "soundSP").gameObject.AddComponent<UIButton>().onClick, page.OnSound);
        Set(page, "logLB", Label("playLog", setting));
        var apps = Obj("banners", setting).transform;
        // Each banner sprite is stored twice, as leftSP, centerSP or rightSP and as the left,
        // center or right transform. Only left and right are then moved, 470 units to each side;
        // center stays at the origin.
        foreach (string side in new[] { "left", "center", "right" })
        {
            var sprite = Add<UISprite>(side, apps);
            Set(page, side + "SP", sprite);
            Set(page, side, sprite.transform);
        }
        Get<Transform>(page, "left").localPosition = new Vector3(-470f, 0f);
        Get<Transform>(page, "right").localPosition = new Vector3(470f, 0f);
        EventDelegate.Add(Get<UISprite>(page, "centerSP").gameObject.AddComponent<UIButton>().onClick, page.OpenURL);
        Button("leftApp", apps, page.LeftApp);
        Button("rightApp", apps, page.RightApp);
        // appSP is the same sprite as centerSP.
        Set(page, "appSP", Get<UISprite>(page, "centerSP"));
        Button("howto", setting, m.ShowHowto);
        Button("credit", setting, dialog.ShowCredit);
        Button("terms", setting, dialog.ShowTerms);
        Button("deal", setting, dialog.ShowDeal);
        Button("detail", setting, gm.ShowDetailDialog);
        Button("mail", setting, dialog.ShowMail);
        Button("review", setting, gm.OnReview);
        Button("apps", setting, gm.OnTelvovoApp);
        Button("privacy", setting, gm.showPP);
        Button("shareProfile", setting, gm.OnShareProfile);
        Button("shareEnding", setting, gm.OnShareEnding);

        // The name-change page starts inactive, 640 units to the right like the chat view.
        var change = Obj("NameChange", tab, false).transform;
        change.localPosition = new Vector3(640f, 0f);
        Set(m, "NameChangeTrans", change);
        Set(m, "myName_change", Label("myName", change));
        Set(m, "maleBtn", Button("male", change, m.OnMale));
        Set(m, "femaleBtn", Button("female", change, m.OnFeMale));
        Set(m, "okBtn", Button("ok", change, m.OnSubmit));
        // Each name input calls m.OnConfirm through onChange, which Player.Type runs after setting
        // the value.
        foreach (string field in new[] { "firstInput", "lastInput" })
        {
            var input = Input(field, change);
            EventDelegate.Add(input.onChange, m.OnConfirm);
            Set(m, field, input);
        }
    }

    static void BuildShop(Messanger m, PurcharseManager purchase)
    {
        // The shop page is tabObjs[2], so BuildMessanger must run first and keep the tab order.
        var tab = Get<GameObject[]>(m, "tabObjs")[2].transform;
        var shop = tab.gameObject.AddComponent<Shop>();
        Set(m, "shop", shop);
        var free = Obj("free", tab);
        var paid = Obj("paid", tab, false);
        Set(shop, "free", free);
        Set(shop, "paid", paid);
        // The free section starts active and the paid section starts inactive.
        Set(shop, "freeBtn", Button("freeTab", tab, shop.OnFree));
        Set(shop, "paidBtn", Button("paidTab", tab, shop.OnNonFree));
        string[] items = { "hint", "cure", "maxup" };
        // Three point-item buttons named 0 to 2 share OnBuyPointItem. items gives the field
        // prefixes, so i = 2 fills maxupBtn, maxupBtnLB and badgeLB2.
        for (int i = 0; i < 3; i++)
        {
            var button = Button(i.ToString(), free.transform, shop.OnBuyPointItem);
            Set(shop, items[i] + "Btn", button);
            Set(shop, items[i] + "BtnLB", Label("label", button.transform, "兑换"));
            Set(shop, "badgeLB" + i, Label("count", button.transform));
        }
        // The limit label sits on the maxup button.
        Set(shop, "limitLB", Label("limit", Get<UIButton>(shop, "maxupBtn").transform));
        Set(shop, "spTrans", items.Select(n => Obj(n + "Icon", free.transform).transform).ToArray());
        // Five consumable buttons named 0 to 4 go in the paid section, each labelled with the
        // price at the same index and bound to ConfirmConsumeItem.
        for (int i = 0; i < 5; i++) Label("price", Button(i.ToString(), Obj("points", paid.transform).transform, purchase.ConfirmConsumeItem).transform, new[] { "500pt", "1040pt", "2150pt", "4000pt", "6200pt" }[i]);
        var goods = Obj("goods", paid.transform).transform;
        // Four goods buttons named 0 to 3 share ConfirmNonConsumeItem, and their labels are stored
        // in the same order.
        var nonConsume = Enumerable.Range(0, 4).Select(i => Button(i.ToString(), goods, purchase.ConfirmNonConsumeItem)).ToArray();
        Set(shop, "nonConsumeBtns", nonConsume);
        Set(shop, "nonConsumeLB", nonConsume.Select(b => Label("label", b.transform, "购买")).ToArray());
        // The restore button lives in the bottom bar, which starts inactive.
        var bottom = Obj("paidBottomBtns", tab, false);
        Set(shop, "paidBottomBtns", bottom);
        Set(shop, "restoreBtn", Button("restore", bottom.transform, purchase.Restore).gameObject);
    }

    static void BuildDialog(GameManager gm, Messanger m, MessangerInit init, DialogManager d)
    {
        Transform root = d.transform;
        // Builds the dialog layer: the shared background and frame, the loading and ad panels, and
        // every content with its parts and buttons, then runs Fill and reparents the filled
        // objects into place.
        Set(d, "ev", Add<EventSystem>("EventSystem", root));
        var background = Add<UISprite>("background", root, false);
        // The dim background starts inactive at alpha 0.588, and the frame starts scaled to 0.2.
        background.alpha = 0.588f;
        Set(d, "background", background);
        var frame = Add<UISprite>("dialogFrame", root, false);
        frame.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        Set(d, "dialogFrame", frame);
        Set(d, "closeBtn", Button("closeBtn", frame.transform, d.HideDialog).transform);
        var loading = Obj("loading", root, false);
        Label("text", loading.transform, "读取中……");
        Set(d, "loading", loading);
        // The rectangle ad panel starts both inactive and at alpha 0.
        var rect = Add<UIPanel>("rectangleAd", root, false);
        rect.alpha = 0f;
        Set(d, "rectangleAd", rect);
        Set(d, "banner", rect.gameObject.AddComponent<NendUnityPlugin.AD.NendAdBanner>());
        Button("close", rect.transform, d.HideRectAd);

        // Dialog contents, each closed, inside the frame.
        string[] contents = { "profile", "image", "reset1", "reset2", "detail", "noPoint", "noClear", "clearBonus", "retry",
            "redo", "pContinue", "mContinue", "movieCure", "movieItem", "credit", "mail", "terms", "deal", "changeConfirm",
            "nameChange", "getItem", "gameClear", "buyItem", "endDialog", "tutorialend", "noGameClear" };
        // Every content name becomes a child of the frame and a dialog field of the same name,
        // inactive. Part and the Get calls below rely on this loop having run.
        foreach (string c in contents) Set(d, c, Obj(c, frame.transform, false));
        // Part makes a named child inside a content, adds a text label when text is given, stores
        // the child as a field named after the part, and returns its transform for buttons. The
        // content must already be stored by the loop above.
        Transform Part(string content, string part, string text = null)
        {
            var go = Obj(part, Get<GameObject>(d, content).transform, false);
            if (text != null) Label("text", go.transform, text);
            Set(d, part, go);
            return go.transform;
        }
        // A confirmation with its button, and a no that closes the dialog.
        void Confirm(string content, string part, string text, string button, EventDelegate.Callback onConfirm)
        {
            Transform confirm = Part(content, part, text);
            Button(button, confirm, onConfirm);
            Button("no", confirm, d.HideDialog);
        }
        Button("talk", Part("profile", "talkBtns"), d.HideDialog);
        Button("yes", Part("profile", "releaseBtns"), gm.OnCharacterAnLock);
        Button("reset", Part("profile", "resetBtns"), gm.ShowRetry);
        // This reset button sits directly in the reset1 content, not in a part.
        Button("reset", Get<GameObject>(d, "reset1").transform, gm.ShowResetComplete);
        Button("yes", Part("retry", "rConfirm"), gm.ShowRetryComplete);
        Part("retry", "rComplete", "可以从头开始了。");
        Part("retry", "rFailed", "正在发送消息，无法从头开始。");
        Confirm("redo", "redoConfirm", "看动画重选回答吗？", "watch", gm.PlayRedoMovie);
        Part("redo", "redoFailed", "现在没有可以重选的回答。");
        Part("redo", "redoFailed2", "动画播放失败。");
        Button("ok", Part("redo", "redoComp", "可以重新选择了。"), gm.CompRedoMovie);
        // Continue and refill dialogs: a confirmation with its button, a failure and a completion.
        var flows = new (string content, string button, string confirm, EventDelegate.Callback onConfirm, string failed, string comp)[] {
            ("pContinue", "yes", "用50pt继续吗？", gm.PointContinue, "点数不足。", "可以继续了。"),
            ("mContinue", "watch", "看动画继续吗？", gm.MovieContinue, "动画播放失败。", "可以继续了。"),
            ("movieCure", "watch", "看动画回复沙漏吗？", gm.PlayMovieCure, "动画播放失败。", "沙漏全回复了。") };
        foreach (var f in flows)
        {
            Confirm(f.content, f.content + "Confirm", f.confirm, f.button, f.onConfirm);
            Part(f.content, f.content + "Failed", f.failed);
            Part(f.content, f.content + "Comp", f.comp);
        }
        Confirm("movieItem", "movieItemConfirm", "看动画得到道具吗？", "watch", gm.PlayMovieGod);
        var select = Part("movieItem", "movieItemSelect", "选择想要的道具。");
        // The three selection buttons are named 0 to 2 and share one lambda. Player's Click sets
        // UIButton.current before running onClick, so pressing button 1 calls GetMovieItemEnd with
        // the string 1.
        for (int i = 0; i < 3; i++) Button(i.ToString(), select, () => gm.GetMovieItemEnd(UIButton.current.name));
        var got = Part("movieItem", "movieItemGet");
        Set(d, "movieItemGetLb", Label("text", got));
        // A second handler goes on the same ok button, so one press both hides the dialog and runs
        // the init talk's item messages.
        EventDelegate.Add(Button("ok", got, d.HideDialog).onClick, init.ShowMovieItemMessages);
        Part("movieItem", "movieItemFailed", "动画播放失败。");
        Button("send", Get<GameObject>(d, "mail").transform, gm.sendMail);
        Button("cancel", Get<GameObject>(d, "mail").transform, d.HideDialog);
        Button("save", Get<GameObject>(d, "changeConfirm").transform, m.OnSave);
        Button("cancel", Get<GameObject>(d, "changeConfirm").transform, m.OnSaveCancel);
        Button("ok", Get<GameObject>(d, "tutorialend").transform, d.HideDialog);

        BuildChangeName(Get<GameObject>(d, "nameChange"));
        // ItemBuy sits on the buyItem content.
        var buy = Get<GameObject>(d, "buyItem").AddComponent<ItemBuy>();
        Set(d, "buy", buy);
        // Item names and values are parallel arrays of three, so index 2 pairs the third name with
        // 200.
        Set(buy, "itemName", new[] { "神谕键", "沙漏全回复", "沙漏上限+10" });
        Set(buy, "itemValue", new[] { 30, 100, 200 });
        // countUI starts visible inside countConfirm, while confirmUI and failedUI start inactive.
        var count = Obj("countConfirm", buy.transform);
        Set(buy, "countConfirm", count);
        var countUI = Obj("countUI", count.transform);
        Set(buy, "countUI", countUI);
        Set(buy, "minusBtn", Button("minus", countUI.transform, buy.OnMinus));
        Set(buy, "plusBtn", Button("plus", countUI.transform, buy.OnPlus));
        Button("ok", countUI.transform, buy.OnOk);
        var confirmUI = Obj("confirmUI", count.transform, false);
        Set(buy, "confirmUI", confirmUI);
        Button("buy", confirmUI.transform, buy.OnBuy);
        Button("back", confirmUI.transform, buy.OnBack);
        Set(buy, "itemNameLB", Label("itemNameLB", countUI.transform));
        Set(buy, "mathLB", Label("mathLB", countUI.transform));
        Set(buy, "confLB", Label("confLB", confirmUI.transform));
        var failed = Obj("failedUI", buy.transform, false);
        Label("text", failed.transform, "点数不足。");
        Set(buy, "failedUI", failed);

        // Three clear texts and three item texts, each selected by index.
        Set(d, "cleartxt", new[] { "通关奖励\n（普通结局）", "通关奖励\n（入教结局）", "通关奖励\n（悔改结局）" });
        Set(d, "getItemTxt", new[] { "得到了神谕键×1。", "得到了沙漏全回复×1。", "得到了100pt。" });
        var endingImage = Obj("endingImage", root, false);
        Set(d, "endingImage", endingImage);
        Set(d, "endSP", Add<UISprite>("endSP", endingImage.transform));
        Set(d, "endingLB", Label("endingText", root));
        Get<UILabel>(d, "endingLB").gameObject.SetActive(false);
        // The ending skip button and the howto close button both start inactive.
        Set(d, "skipBtn", Button("endingSkip", root, d.ConfirmText, false).gameObject);
        Set(d, "howtoCloseBtn", Button("howtoClose", root, d.HideHowto, false).gameObject);
        var replay = Add<UISprite>("replyBanner", root, false);
        replay.transform.localPosition = new Vector3(0f, 100f);
        Set(d, "replayFrame", replay);
        // Fill runs after all explicit dialog fields are set, and the Move calls must follow it.
        // Fields such as replyIcon, profSP and gaugeSP get no Set call in Build.
        Fill(d, true);
        // Each Move reparents filled objects into a content or part. For example, clearBonus ends
        // up holding eight objects, from gaugeSP to plusItemTrans.
        Move(d, "replayFrame", "replyIcon", "replayName");
        Move(d, "profile", "profSP", "profNameSP", "profKanaSP", "profLB");
        // releaseBtns is a part made earlier by Part, so Move works on parts as well as contents.
        Move(d, "releaseBtns", "valueLB");
        Move(d, "image", "imageSP");
        // imageSP gets a button of its own that closes the dialog.
        EventDelegate.Add(Get<UISprite>(d, "imageSP").gameObject.AddComponent<UIButton>().onClick, d.HideDialog);
        Move(d, "reset1", "reset1LB");
        Move(d, "reset2", "reset2LB");
        Move(d, "detail", "detailSP", "detailNameLB", "detailLB");
        Move(d, "noClear", "noClearLB");
        Move(d, "clearBonus", "gaugeSP", "pointLB", "timerLB", "itemLB", "clearLB", "plusPtTrans", "plusTimerTrans", "plusItemTrans");
        Move(d, "retry", "retryLB");
        Move(d, "getItem", "getItemLB");
        // Each pair is a field name and its text. Several names, such as friend or shopfree, are
        // not among the contents, so those objects come from Fill.
        string[][] texts = {
            new[] { "friend", "说明：点击朋友查看档案和结局。" }, new[] { "room", "说明：点击聊天室开始聊天。" },
            new[] { "chatclose_top", "说明：上方是信仰和悔改的平衡，下方是情绪。" }, new[] { "chatclose_bottom", "说明：点击下方打开选项。" },
            new[] { "chatclose_bottom_wait", "说明：等待回复时可以使用沙漏。" }, new[] { "chatopen", "说明：选择一个回答。" },
            new[] { "shoppaid_top", "说明：购买点数和道具。" }, new[] { "shoppaid_bottom", "说明：可以恢复购买。" },
            new[] { "shopfree", "说明：用点数兑换道具。" }, new[] { "mypage", "说明：设置和游戏记录。" },
            new[] { "noPoint", "点数不足。" }, new[] { "credit", "制作人员" }, new[] { "mail", "发送咨询邮件吗？" },
            new[] { "terms", "使用条款" }, new[] { "deal", "特定商业交易法" }, new[] { "tutorialend", "教程结束了。" },
            new[] { "endDialog", "所有的结局都看完了。" }, new[] { "gameClear", "游戏通关！" }, new[] { "noGameClear", "还没有通关。" },
            new[] { "changeConfirm", "保存更改吗？" } };
        // Adds a label named text under each listed object.
        foreach (string[] t in texts) Label("text", Get<GameObject>(d, t[0]).transform, t[1]);
    }

    /// <summary>Puts the objects of the given fields inside the object of the first.</summary>
    static void Move(DialogManager d, string content, params string[] fields)
    {
        // The first field may hold a component or a GameObject. Any other kind of value fails the
        // GameObject cast.
        object parent = Get<object>(d, content);
        Transform into = parent is Component pc ? pc.transform : ((GameObject)parent).transform;
        foreach (string field in fields)
        {
            // Each moved field may hold a component, a GameObject or a Transform. A null field
            // falls through to the Transform cast and throws NullReferenceException when parent is
            // set.
            object value = Get<object>(d, field);
            (value is Component c ? c.transform : value is GameObject g ? g.transform : (Transform)value).parent = into;
        }
    }

    /// <summary>
    /// Builds the ChangeName part of the name-change dialog. The entry page has two inputs and ok;
    /// the confirm page starts inactive and holds the name label, cancel and submit; male and
    /// female sit directly on the dialog. These inputs are separate objects from the messenger's
    /// firstInput and lastInput on the my page.
    /// </summary>
    static void BuildChangeName(GameObject dialog)
    {
        var change = dialog.AddComponent<ChangeName>();
        var page = Obj("nameChange", dialog.transform);
        var confirm = Obj("nameConfirm", dialog.transform, false);
        Set(change, "nameChange", page);
        Set(change, "nameConfirm", confirm);
        Set(change, "maleBtn", Button("male", dialog.transform, change.OnMale));
        Set(change, "femaleBtn", Button("female", dialog.transform, change.OnFeMale));
        foreach (string field in new[] { "firstInput", "lastInput" })
        {
            var input = Input(field, page.transform);
            EventDelegate.Add(input.onChange, change.OnConfirm);
            Set(change, field, input);
        }
        Button("ok", page.transform, change.OnOk);
        Set(change, "nameLB", Label("name", confirm.transform));
        Button("cancel", confirm.transform, change.OnCancel);
        Button("submit", confirm.transform, change.OnSubmit);
    }
}
