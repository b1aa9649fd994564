/*
 * Holds one message record in public serializable fields; its arrays carry texts, choices, next
 * message IDs, values and wait times.
 */
using UnityEngine;

[System.Serializable]
public class MessageData{
    public int    keyMessageID;      //メッセージの判別キー
    public int    messageID;         //メッセージ表示の管理ID
    public int[]  messageType;
    public string[]    messagePre;
    public string[]    message;           //メッセージ
    public string[]    choices;
    public int[]       nextId;
    public float[]     eValue;
    public float[]     mValue;
    public int[]       waitTime;
}
