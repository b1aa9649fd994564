/*
 * Runs a multi-room chat view. Showing a room activates its table and makes it the target for new
 * messages, which are cloned from prototype messages, timestamped and parented under that table.
 * After each addition in the current room, the table is laid out again and the view scrolls to the
 * end once the content is taller than the visible area.
 */
using UnityEngine;
using System.Collections;

public class ChatManager : MonoBehaviour {
    [SerializeField]
    public int tempNum;
    [SerializeField]
    private bool startFlag;
    [SerializeField]
    private UIScrollView scrollView;
    [SerializeField]
    private UIWidget scrollCollider;
    [SerializeField]
    private UITable[] tables;
    [HideInInspector]
    private UITable nowTable;
    [SerializeField]
    private Message defMessageM;
    [SerializeField]
    private Message defMessageF;
    [SerializeField]
    private Message defMessageI;
    [SerializeField]
    private Message defNotifyMessageF;
    [SerializeField]
    private Message defNotifyMessageI;
    /// <summary>
    /// Each room has one slot holding only its latest player message, and every new one overwrites
    /// the reference.
    /// </summary>
    [SerializeField]
    private Message[] myMessage;
    [SerializeField]
    private Message[] friMessage;
    [SerializeField]
    private Vector4 defRect;

    public void ShowChatRoomSetting(int roomNum) {
        tempNum = roomNum;
        defMessageF.changeFriend(roomNum);
        defMessageI.changeFriend(roomNum);
        // Hides the previous room so only one table stays active.
        if (nowTable) nowTable.gameObject.SetActive(false);
        nowTable = tables[roomNum];
        nowTable.gameObject.SetActive(true);
        if (startFlag) Resize();
    }

    public void ShowChatRoomGodSetting(int roomNum) {
        tempNum = roomNum;
        // Sets friend 5 on both prototypes whatever roomNum is, while the table still follows
        // roomNum.
        defMessageF.changeFriend(5);
        defMessageI.changeFriend(5);
        if (nowTable) nowTable.gameObject.SetActive(false);
        nowTable = tables[roomNum];
        nowTable.gameObject.SetActive(true);
        if (startFlag) Resize();
    }

    public void OpenKeyBoard(bool flag) {
        // With the keyboard open, the clip region's y is raised by 165 and its height cut by 340,
        // so a height of 1000 becomes 660. Closing the keyboard restores the rect saved in Start.
        if (flag)
            scrollView.panel.SetRect(defRect.x, defRect.y + 165, defRect.z, defRect.w - 340);
        else
            scrollView.panel.baseClipRegion = defRect;
        if (scrollView.panel.baseClipRegion.w < nowTable.yOffset)
            scrollView.ENDPosition();
        else
            scrollView.ResetPosition();
    }

    IEnumerator Start() {
        startFlag = true;
        // The first Resize and the saving of defRect happen 0.1 s after startup rather than in the
        // first frame.
        yield return new WaitForSeconds(.1f);
        Resize();
        defRect = scrollView.panel.baseClipRegion;
    }

    public void Resize() {
        if (!startFlag) return;
        nowTable.Reposition();
        // The yOffset after Reposition is used as the content height. For example, 1200 against a
        // clip height of 900 scrolls to the end, while 600 resets the position.
        float height = nowTable.yOffset;
        scrollCollider.SetDimensions(640, (int)height);
        if (scrollView.panel.baseClipRegion.w < height)
            scrollView.ENDPosition();
        else
            scrollView.ResetPosition();
    }

    public void AddMessage(string text) {
        friMessage[tempNum] = Instantiate(defMessageF);
        friMessage[tempNum].setContent(text, GameManager.Instance.getHourMinutes(), nowTable.transform);
        Resize();
    }

    public void AddMessage() {
        friMessage[tempNum] = Instantiate(defMessageF);
        // Starts the message without text. WroteMessage later fills this same slot, so it must
        // come next for the same room.
        friMessage[tempNum].startWriting(nowTable.transform);
        Resize();
    }

    public void WroteMessage(string text) {
        friMessage[tempNum].EndWriting(text);
        Resize();
    }

    public void AddImageMessage(string text) {
        friMessage[tempNum] = Instantiate(defMessageI);
        friMessage[tempNum].setImageContent(text, GameManager.Instance.getHourMinutes(), nowTable.transform);
        Resize();
    }

    public void AddChoices(string text) {
        myMessage[tempNum] = Instantiate(defMessageM);
        myMessage[tempNum].setContent(text, GameManager.Instance.getHourMinutes(), nowTable.transform);
        Resize();
    }

    public void OnAlreadyRead() {
        if (myMessage[tempNum] != null)
            myMessage[tempNum].OnRead();
    }

    public void AddNotifyMessage(int roomNum, string text) {
        // The shared prototype is retargeted before cloning so the copy carries that friend. No
        // Resize runs here, and the message goes into tables[roomNum] even when that table is
        // hidden.
        defNotifyMessageF.changeFriend(roomNum);
        friMessage[roomNum] = Instantiate(defNotifyMessageF);
        friMessage[roomNum].setContent(text, GameManager.Instance.getHourMinutes(), tables[roomNum].transform);
    }

    public void AddNotifyImageMessage(int roomNum, string text) {
        defNotifyMessageI.changeFriend(roomNum);
        friMessage[roomNum] = Instantiate(defNotifyMessageI);
        friMessage[roomNum].setImageContent(text, GameManager.Instance.getHourMinutes(), tables[roomNum].transform);
    }

    public void OnAlreadyRead(int roomNum) {
        if (myMessage[roomNum] != null)
            myMessage[roomNum].OnRead();
    }

    public void ResetTable(int roomNum) {
        friMessage[roomNum] = null;

        // Going from the last child keeps the remaining indices valid as each child is destroyed
        // at once.
        for (int a = tables[roomNum].transform.childCount - 1; a >= 0; a--)
        {
            DestroyImmediate(tables[roomNum].transform.GetChild(a).gameObject);
        }
    }
}
